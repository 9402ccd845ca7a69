// Stand-in for the Unity Test Tools (namespace UnityTest): IntegrationTest.Pass, the coroutine test
// attributes and TestResultState. A passing test object is kept in IntegrationTest.Passed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityTest
{
    public enum TestResultState
    {
        Success,
        Failure,
    }

    public static class IntegrationTest
    {
        public static readonly List<GameObject> Passed = new List<GameObject>();

        public static void Pass(GameObject testObject)
        {
            Passed.Add(testObject);
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CoroutineTestAttribute : Attribute
    {
        public CoroutineTestAttribute(int timeoutSeconds)
        {
            TimeoutSeconds = timeoutSeconds;
        }

        public int TimeoutSeconds { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CoroutineTestSetUpAttribute : Attribute
    {
    }
}
