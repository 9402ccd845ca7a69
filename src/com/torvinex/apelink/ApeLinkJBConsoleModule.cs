using System;
using System.Collections;
using com.torvinex.apelink;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace com.torvinex.apelink
{
	public class ApeLinkJBConsoleModule : IApeLinkModule
	{
		private Action<IApeLinkCommand> registerCommand;

		public void Load(Action<IApeLinkCommand> registerCommand)
		{
			this.registerCommand = registerCommand;
		}

		public IEnumerable<ApeLinkViewDescriptor> GetViews()
		{
			List<ApeLinkViewDescriptor> views = new List<ApeLinkViewDescriptor>();

			// The menu tree is read by reflection through the field names root, Name, Callback and
			// Children; if a name is missing the value is null and that part is skipped.
			object root = ApeLinkJBConsoleModule.TryGetValue<object>(JBConsole.instance.Menu, "root");
			if (root != null)
			{
				this.VisitNode(views, root, null);
			}

			return views;
		}

		private void VisitNode(List<ApeLinkViewDescriptor> views, object root, string path)
		{
			string name = ApeLinkJBConsoleModule.TryGetValue<string>(root, "Name");
			if (name != null)
			{
				// Spaces become underscores so the name can be used inside a command id.
				name = name.Replace(" ", "_");

				Action callback = ApeLinkJBConsoleModule.TryGetValue<Action>(root, "Callback");
				IEnumerable children = ApeLinkJBConsoleModule.TryGetValue<IEnumerable>(root, "Children");

				// The root has a null path, so its own name is never added; e.g. child "Add Gold"
				// under root "Menu" gives id "JBConsole/Add_Gold".
				path += path != null ? name : string.Empty;

				//Add handler for node that would normally trigger a JBConsole action
				if (callback != null)
				{
					views.Add(new ApeLinkViewDescriptor()
					{
						id = "JBConsole" + path,
						data = "views/noSidePanel.js",
					});
					// Each menu entry with a callback gets both a view and a command with the same
					// id.
					this.registerCommand(new ApeLinkJBConsoleCommand("JBConsole" + path, callback));
				}

				if (children != null)
				{
					foreach (object child in children)
					{
						this.VisitNode(views, child, path + "/");
					}
				}
			}
		}

		/// <summary>
		/// Try and get a value for a given field name on an object.
		/// Unlike C#, this function does not throw an exception if the name isn't found, but instead returns
		/// null.
		/// </summary>
		/// <typeparam name="T">The type of value the object is expected to have.</typeparam>
		/// <param name="obj">The object to get the value from.</param>
		/// <param name="name">The name of the field to get from the object.</param>
		/// <returns>The value, or null.</returns>
		private static T TryGetValue<T>(object obj, string name) where T : class
		{
			// Only fields declared on the object's own type are searched, not inherited ones; a
			// null obj throws.
			Type type = obj.GetType();
			var field = type.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return field == null ? null : field.GetValue(obj) as T;
		}
	}
}
