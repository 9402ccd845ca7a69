/*
 * Command that replies with the names of the available performance-test configurations, read from
 * the static provider on SAAppPerformanceTester each time it runs.
 */
using com.torvinex.apelink;
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.torvinex.profiler
{
    public class ListTestConfigurationsCommand : ApeLinkCommandNoInput<ICollection<string>>
    {
        public override string GetID()
        {
            return "ListTestConfigurations";
        }

        protected override void Execute(Action<ICollection<string>> callback)
        {
            var provider = SAAppPerformanceTester.ConfigurationProvider;
            if (provider != null)
            {
                callback(provider.GetConfigurations());
            }
            else
            {
                // With no provider set, the reply is an empty list instead of null.
                callback(new List<string>());
            }
        }
    }
}
