/*
 * IApeLink implementation that does nothing: modules are not registered and GetViews returns null.
 */
using System.Collections.Generic;

namespace com.torvinex.apelink
{
    public class ApeLinkMocked : IApeLink
    {
        public ApeLinkMocked()
        {
        }

        public void RegisterModule(IApeLinkModule module)
        {
        }

        public IEnumerable<ApeLinkViewDescriptor> GetViews()
        {
            return null;
        }
    }
}
