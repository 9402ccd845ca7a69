/*
 * Built-in module that registers ListViewsCommand and contributes no views of its own;
 * ApeLink.GetViews skips its null view list.
 */
using System.Collections.Generic;

namespace com.torvinex.apelink
{
    public class ApeLinkCoreModule : IApeLinkModule
    {
        public ApeLinkCoreModule()
        { 
        }

        public void Load(System.Action<IApeLinkCommand> registerCommand)
        {
            registerCommand(new ListViewsCommand());
        }

        public IEnumerable<ApeLinkViewDescriptor> GetViews()
        {
            return null;
        }
    }
}
