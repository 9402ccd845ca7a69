/*
 * Command "ListViews", which takes no input and answers with the views of every registered module,
 * read through the static ApeLink.Instance.
 */
using System.Collections.Generic;

namespace com.torvinex.apelink
{
    public class ListViewsCommand : ApeLinkCommandNoInput<IEnumerable<ApeLinkViewDescriptor>>
    {
        public override string GetID()
        {
            return "ListViews";
        }

        protected override void Execute(System.Action<IEnumerable<ApeLinkViewDescriptor>> onResponse)
        {
            onResponse(ApeLink.Instance.GetViews());
        }
    }
}
