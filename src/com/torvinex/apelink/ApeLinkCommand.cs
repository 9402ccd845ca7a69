/*
 * Three base classes adapt typed commands to the IApeLinkCommand calls that ApeLink makes.
 * ApeLinkCommand turns the string parameter map into an INPUT object and describes INPUT's public
 * fields. ApeLinkCommandNoInput ignores parameters. ApeLinkCommandNoInputOutput runs a
 * side-effecting Execute and answers with the log text it produced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

namespace com.torvinex.apelink
{
    public abstract class ApeLinkCommand<INPUT, OUTPUT> : IApeLinkCommand
    {
        public abstract string GetID();

        protected abstract void Execute(INPUT parameters, Action<OUTPUT> onResponse);

        protected ApeLinkCommand()
        {
        }

        public void Run(IDictionary<string, string> parameters, Action<object> onResponse)
        {
            // Converts the map by serializing it to JSON and reading that JSON back as INPUT, so
            // map keys are matched against INPUT's members by name.
            var typedParams = JsonReader.Deserialize<INPUT>(JsonWriter.Serialize(parameters));
            Execute(typedParams, o => onResponse(o));
        }

        public virtual ApeLinkCommandDescriptor GetDescriptor()
        {
            return new ApeLinkCommandDescriptor();
        }

        public IEnumerable<ApeLinkCommandParameter> GetParameters()
        {
            return ApeLinkCommandParameter.CreateCollectionFromType<INPUT>();
        }
    }

    public abstract class ApeLinkCommandNoInput<OUTPUT> : IApeLinkCommand
    {
        public abstract string GetID();

        protected abstract void Execute(Action<OUTPUT> onResponse);

        protected ApeLinkCommandNoInput()
        {
        }

        public void Run(IDictionary<string, string> parameters, Action<object> onResponse)
        {
            Execute(o => onResponse(o));
        }

        public virtual ApeLinkCommandDescriptor GetDescriptor()
        {
            return new ApeLinkCommandDescriptor();
        }

        public IEnumerable<ApeLinkCommandParameter> GetParameters()
        {
            // Returns null rather than an empty list when there are no parameters to describe.
            return null;
        }
    }

    public abstract class ApeLinkCommandNoInputOutput : IApeLinkCommand
    {
        private string capturedConsole;

        public abstract string GetID();

        protected abstract void Execute();

        protected ApeLinkCommandNoInputOutput()
        {        
        }

        public void Run(IDictionary<string, string> parameters, Action<object> onResponse)
        {
            // Reset on each run so text captured in an earlier run is not returned again.
            this.capturedConsole = string.Empty;
            // Only messages logged while Execute runs are captured, so Execute must do its logging
            // synchronously before it returns.
            Application.logMessageReceived += LogHandler;
            Execute();
            Application.logMessageReceived -= LogHandler;
            onResponse(this.capturedConsole);
        }

        public virtual ApeLinkCommandDescriptor GetDescriptor()
        {
            return new ApeLinkCommandDescriptor();
        }

        public IEnumerable<ApeLinkCommandParameter> GetParameters()
        {
            return null;
        }

        private void LogHandler(string logString, string stackTrace, LogType type)
        {
            // Messages are joined with no separator, and stack traces and log types are dropped.
            this.capturedConsole += logString;
        }
    }
}
