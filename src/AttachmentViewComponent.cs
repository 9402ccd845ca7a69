/*
 * Spawns attachment prefabs under named sockets from a troop template's attachment list, then
 * mirrors the owner's animation starts and stops onto the attachments that carry an Animation.
 * OnInit subscribes to every AnimationEventHook among the children, inactive ones included. It
 * then passes the entity's template, cast to TroopTemplate, to SetupTemplate. A started event maps
 * the body clip name to an attachment clip through wildcard aliases, cached per attachment. A
 * stopped event halts every attachment animation.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public sealed class AttachmentViewComponent : ViewComponent
{
    public Transform[] AttachmentSockets;
    /// <summary>
    /// Pairs a spawned attachment's Animation with its template, plus a per-attachment memo of
    /// which alias each incoming clip name resolved to.
    /// </summary>
    private class AnimatedAttachment
    {
        public Animation Animation;
        public AttachmentTemplate Template;
        public Dictionary<string, string> AnimationAliasCache = new Dictionary<string, string>();
    }

    /// <summary>
    /// Holds only attachments whose root has an Animation component; SetupTemplate appends here
    /// without clearing.
    /// </summary>
    private List<AnimatedAttachment> animatedAttachments = new List<AnimatedAttachment>();

    public override void OnInit()
    {
        base.OnInit();

        var hooks = GetComponentsInChildren<AnimationEventHook>(true);
        foreach (var hook in hooks)
        {
            hook.OnAnimationStarted += HandleOnAnimationStarted;
            hook.OnAnimationStopped += HandleOnAnimationStopped;
        }

        // The `as` cast yields null for non-troop templates, and SetupTemplate then spawns
        // nothing.
        var template = Entity.Template as TroopTemplate;
        SetupTemplate(template);
    }

    public void SetupTemplate(TroopTemplate troopTemplate)
    {
        if (troopTemplate != null && troopTemplate.attachments != null && troopTemplate.attachments.Length > 0)
        {
            foreach (var socket in AttachmentSockets)
            {
                // A socket gets an attachment only if an entry's socketName equals the socket
                // GameObject's name.
                var attachment = ArrayUtils.Find(troopTemplate.attachments, (a) => a.socketName == socket.name);
                if (attachment != null && attachment.attachment != null)
                {
                    // The prefab is resolved per faction, using the troop's identity on its
                    // upgrade path.
                    var prefabRes = FactionUtils.Resolve(attachment.attachment.factionPrefab, troopTemplate.troopUpgradePath.troopIdentity.faction);
                    if (prefabRes != null)
                    {
                        var prefab = ResourceLoader.Instance.Load(prefabRes);
                        if (prefab != null)
                        {
                            var obj = (GameObject)Object.Instantiate(prefab, socket.position, socket.rotation);
                            NGUITools.SetLayer(obj, gameObject.layer);
                            var objTransform = obj.transform;
                            // After parenting, the local transform is reset so the attachment sits
                            // exactly on the socket at unit scale, replacing the world placement
                            // given to Instantiate.
                            objTransform.SetParent(socket);
                            objTransform.localPosition = Vector3.zero;
                            objTransform.localScale = Vector3.one;
                            objTransform.localRotation = Quaternion.identity;

                            var holder = objTransform.GetComponent<VFXNodeHolder>();
                            if (holder != null)
                            {
                                // GetComponentsInParent also returns the attachment's own holder,
                                // hence the inequality check before every ancestor holder
                                // aggregates it.
                                var holders = objTransform.GetComponentsInParent<VFXNodeHolder>(true);
                                foreach (var parentHolder in holders)
                                {
                                    if (parentHolder != holder)
                                    {
                                        parentHolder.AggregateHolder(holder);
                                    }
                                }
                            }

                            var anim = objTransform.GetComponent<Animation>();
                            if (anim != null)
                            {
                                animatedAttachments.Add(new AnimatedAttachment
                                {
                                    Animation = anim,
                                    Template = attachment.attachment,
                                });
                            }
                        }
                    }
                }
            }
        }
    }

    private void HandleOnAnimationStarted(string name)
    {
        foreach (var att in animatedAttachments)
        {
            string template = null;
            // The alias scan runs only on a cache miss; a hit leaves the cached value in template,
            // which may be null.
            if (att.Template.animationAliases != null && !att.AnimationAliasCache.TryGetValue(name, out template))
            {
                foreach (var templateKvp in att.Template.animationAliases)
                {
                    // A "*" in a key becomes ".*" and the pattern is anchored, so key "Attack*"
                    // matches "Attack_01" but not "MeleeAttack". Other regex characters are not
                    // escaped. The first matching alias wins.
                    var regex = new Regex(string.Format("^{0}$", templateKvp.key.Replace("*", ".*")));
                    var match = regex.Match(name);
                    if (match.Success)
                    {
                        template = templateKvp.value;
                        break;
                    }
                }
                // Null is cached too, so a name with no matching alias is not rescanned next time.
                att.AnimationAliasCache[name] = template;
            }
            if (string.IsNullOrEmpty(template))
            {
                // With no alias, the attachment tries a clip of the same name as the body clip.
                template = name;
            }

            var anim = att.Animation;
            // If the attachment lacks that clip, it keeps whatever it was playing.
            if (!string.IsNullOrEmpty(template) && anim.GetClip(template) != null)
            {
                anim.Play(template);
            }
        }
    }

    private void HandleOnAnimationStopped()
    {
        foreach (var att in animatedAttachments)
        {
            att.Animation.Stop();
        }
    }
}
