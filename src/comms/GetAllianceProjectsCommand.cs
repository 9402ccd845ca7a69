/*
 * Fetches an alliance's project statuses from the service and copies them into that alliance's
 * Projects model. Callers use one of the two static Request overloads, which set the fields that
 * Execute later reads to fill the outgoing request. HandleResponse populates the model before the
 * base handling runs, so response callbacks see the updated projects. HandleMocked builds a canned
 * response from the configured project templates and sends it through the same HandleResponse
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms {
    class GetAllianceProjectsCommand : WolfServiceCommand {

        /// <summary>
        /// Target alliance. Its Id goes into the request and its Projects receive the results, so
        /// it must be set before Execute runs.
        /// </summary>
        Alliance alliance;
        /// <summary>
        /// Null asks for all projects. A value narrows the request to that template and also asks
        /// for a leaderboard.
        /// </summary>
        String projectTemplateId;

        public GetAllianceProjectsCommand() { }

        public static void Request(Alliance alliance, Action<WolfServiceResp> onResponse, Action onOffline) {
            var request = new GetAllianceProjectsCommand() {
                alliance = alliance
            };
            request.Execute(onResponse, onOffline);
        }

        public static void Request(Alliance alliance, String projectTemplateId, Action<WolfServiceResp> onResponse, Action onOffline) {
            var request = new GetAllianceProjectsCommand() {
                alliance = alliance,
                projectTemplateId = projectTemplateId
            };
            request.Execute(onResponse, onOffline);
        }

        protected override void Execute(WolfServiceReq req) {
            req.getAllianceProjects = new ReqGetAllianceProjects() { allianceId = alliance.Id };
            if (projectTemplateId != null) {
                req.getAllianceProjects.projectTemplateId = projectTemplateId;
                req.getAllianceProjects.leaderboard = true;
            }
        }

        internal override void HandleResponse(WolfServiceResp resp) {
            // The payload is copied only when present, but base.HandleResponse runs either way.
            if (resp.getAllianceProjects != null) {
                alliance.Projects.PopulateFromTO(resp.getAllianceProjects.projects);
            }
            base.HandleResponse(resp);
        }

        internal override void HandleMocked() {
            var resp = new WolfServiceResp();
            resp.type = ReqRepType.GetAllianceProjects;
            resp.getAllianceProjects = new RespGetAllianceProjects();
            // Groups the configured templates by upgrade path, so each path contributes one
            // in-progress project below.
            var toBackEndId = Config
                .Shared
                .allianceProjects
                .GroupBy(p => p.upgradePath)
                .ToDictionary(g => g.Key, g => g.ToList());
            // Target indices for the groups, used one per group in the dictionary's enumeration
            // order, so at most five groups are used.
            var upgradePaths = new List<int> { 2, 1, 3, 1, 1 }.GetEnumerator();
            foreach (var templates in toBackEndId.Values) {
                if (!upgradePaths.MoveNext()) {
                    break;
                }

                // The clamp keeps the index inside the group. A path with three templates and
                // target 3 uses index 2, and a single-template path always uses index 0.
                int index = Mathf.Clamp(upgradePaths.Current, 0, templates.Count - 1);
                // The donated amount is a random fraction of the template's required amount.
                ArrayUtils.AddToArray(ref resp.getAllianceProjects.projects, new AllianceProjectStatusTO {
                    completed = false,
                    totalDonated = (int)(templates[index].resourceRequired.amount * new System.Random().NextDouble()),
                    projectTemplateId = templates[index].id
                });

                // The template just before the chosen one is reported as completed. Index 2 yields
                // template 2 in progress and template 1 done.
                if (index > 0) {
                    var prevIndex = index - 1;
                    ArrayUtils.AddToArray(ref resp.getAllianceProjects.projects, new AllianceProjectStatusTO {
                        completed = true,
                        projectTemplateId = templates[prevIndex].id
                    });
                }

                // Stops once more than five statuses exist, since each group adds one or two.
                if (resp.getAllianceProjects.projects.Length > 5) {
                    break;
                }
            }
            HandleResponse(resp);
        }
    }
}
