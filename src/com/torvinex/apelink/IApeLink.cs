using System;
using System.Collections.Generic;

namespace com.torvinex.apelink
{
    /// <summary>
    /// The debug bridge: modules register their commands with it, and it lists their views.
    /// </summary>
    public interface IApeLink
    {
        void RegisterModule(IApeLinkModule module);

        IEnumerable<ApeLinkViewDescriptor> GetViews();
    }

    /// <summary>
    /// A group of commands and views loaded into the bridge together.
    /// </summary>
    public interface IApeLinkModule
    {
        void Load(Action<IApeLinkCommand> registerCommand);

        IEnumerable<ApeLinkViewDescriptor> GetViews();
    }

    /// <summary>
    /// A command the bridge runs by id with string parameters; its response is served as JSON, or
    /// as is when the descriptor asks for raw output.
    /// </summary>
    public interface IApeLinkCommand
    {
        string GetID();

        void Run(IDictionary<string, string> parameters, Action<object> onResponse);

        ApeLinkCommandDescriptor GetDescriptor();

        IEnumerable<ApeLinkCommandParameter> GetParameters();
    }
}
