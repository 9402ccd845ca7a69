/*
 * Hosts a web service inside the game and routes its requests to commands that modules supply.
 * Initialise stores the process-wide instance, which is either a hidden, persistent GameObject or
 * a mock. On the real instance, Awake adds the WebService, maps the root path to a redirect to
 * index.html and registers the core module. RegisterModule hands each new module the
 * RegisterCommand callback, which exposes every command under two paths: "<id>/run" executes it
 * and "<id>/inputs" describes its parameters. GetViews gathers view descriptors from all
 * registered modules.
 */
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

namespace com.torvinex.apelink
{
    public class ApeLink : MonoBehaviour, IApeLink
    {
        private static IApeLink instance = null;

        /// <summary>
        /// Keyed by concrete type, so a second module of the same type is ignored rather than
        /// loaded again.
        /// </summary>
        private readonly IDictionary<System.Type, IApeLinkModule> modulesByType = new Dictionary<System.Type, IApeLinkModule>();
        private readonly IDictionary<string, IApeLinkCommand> commands = new Dictionary<string, IApeLinkCommand>();
        private WebService webService;

        private ApeLink()
        {
        }

        public static IApeLink Instance
        {
            get
            {
                return instance;
            }
        }

        public void RegisterModule(IApeLinkModule module)
        {
            var type = module.GetType();
            if (!this.modulesByType.ContainsKey(type))
            {
                this.modulesByType.Add(type, module);
                module.Load(this.RegisterCommand);
            }
        }

        /// <summary>
        /// Command IDs must be unique, and a later command with an existing ID is dropped without
        /// error. For ID "ListViews", the paths "ListViews/run" and "ListViews/inputs" are added.
        /// </summary>
        private void RegisterCommand(IApeLinkCommand command)
        {
            if (!this.commands.ContainsKey(command.GetID()))
            {
                this.commands.Add(command.GetID(), command);
                webService.AddHandler(command.GetID() + "/run", delegate(Dictionary<string, string> parameters, System.Action<WebService.RequestHandlerResponse> response)
                {
                    // A string result is sent unchanged only when the command's descriptor sets
                    // RawOutput; every other result, including strings without that flag, is
                    // JSON-serialized.
                    command.Run(parameters, r => response(new WebService.RequestHandlerResponse
                    {
                        ResponseData = (r is string && command.GetDescriptor().RawOutput) ? (string)r : JsonWriter.Serialize(r),
                    }));
                });
                webService.AddHandler(command.GetID() + "/inputs", delegate(Dictionary<string, string> parameters, System.Action<WebService.RequestHandlerResponse> response)
                {
                    response(new WebService.RequestHandlerResponse { ResponseData = JsonWriter.Serialize(command.GetParameters()) });
                });
            }
        }
        
        /// <summary>
        /// Modules that return null are skipped, so the result is never null, though it may be
        /// empty.
        /// </summary>
        public IEnumerable<ApeLinkViewDescriptor> GetViews()
        {
            var views = new List<ApeLinkViewDescriptor>();
            foreach (var module in this.modulesByType.Values)
            {
                var moduleViews = module.GetViews();
                if (moduleViews != null)
                {
                    views.AddRange(moduleViews);
                }
            }
            return views;
        }

        /// <summary>
        /// Initialise ApeLink with a specified implementation.
        /// </summary>
        /// <param name="implementation">Implementation.</param>
        public static IApeLink Initialise(IApeLink implementation)
        {
            // A second call only logs a message; the new implementation still replaces the stored
            // one.
            if (instance != null)
            {
                Debug.Log("ApeLink has already been initialised!");
            }
            return instance = implementation;
        }

        /// <summary>
        /// Initialise ApeLink with a mocked implementation
        /// </summary>
        /// <param name="mocked">If set to <c>true</c> mocked.</param>
        public static IApeLink Initialise(bool mocked)
        {
            IApeLink implementation = null;
            if (mocked)
            {
                implementation = new ApeLinkMocked();
            }
            else
            {
                // This local GameObject shadows the static instance field, and AddComponent runs
                // Awake on the new component straight away.
                var instance = new GameObject("ApeLink");
                instance.hideFlags = HideFlags.HideAndDontSave;
                implementation = instance.AddComponent<ApeLink>();
            }
            return Initialise(implementation);
        }

        private void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
            this.gameObject.hideFlags = HideFlags.HideInHierarchy;
            // webService must exist before RegisterModule below, because RegisterCommand adds its
            // handlers to it.
            this.webService = gameObject.AddComponent<WebService>();
            this.webService.AddHandler(string.Empty, delegate(Dictionary<string, string> parameters, System.Action<WebService.RequestHandlerResponse> response)
            {
                response(new WebService.RequestHandlerResponse { RedirectUrl = "index.html" });
            });
            this.RegisterModule(new ApeLinkCoreModule());
            Debug.Log("ApeLink online.");
        }
    }
}
