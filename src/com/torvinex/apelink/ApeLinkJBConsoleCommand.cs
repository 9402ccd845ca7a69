/*
 * Turns a menu callback into an ApeLink command: GetID returns the stored id, and Execute invokes
 * the stored Action with no input or output.
 */
using System;
using com.torvinex.apelink;

namespace com.torvinex.apelink
{
	public class ApeLinkJBConsoleCommand : ApeLinkCommandNoInputOutput
	{
		private string id;

		private Action callback;

		public ApeLinkJBConsoleCommand(string id, Action callback)
		{
			this.id = id;
			this.callback = callback;
		}

		public override string GetID()
		{
			return this.id;
		}

		protected override void Execute()
		{
			this.callback();
		}
	}
}
