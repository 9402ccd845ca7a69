// Stand-in for the Unity Test Tools (namespace UnityTest): IntegrationTest.Pass, the coroutine test
// attributes and TestResultState. There is no test runner to report a pass to.
using System;
using UnityEngine;

namespace UnityTest
{
    public enum TestResultState
    {
    }

    public static class IntegrationTest
    {
        public static void Pass(GameObject testObject)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CoroutineTestAttribute : Attribute
    {
        public CoroutineTestAttribute(int timeoutSeconds)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CoroutineTestSetUpAttribute : Attribute
    {
    }
}
