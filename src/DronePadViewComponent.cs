/*
 * Drives a drone pad through a four-state cycle: Full, Releasing, Empty, Reclaiming. DroneRelease
 * starts the one-shot take_off clip only from Full, and DroneReturn starts land only from Empty.
 * LateUpdate waits until the animation stops, then settles into Empty or Full with a looping idle.
 * Portrait preparation stops animation and loads a default drone model at the pad's troop-spawn
 * node.
 */
using System;
using UnityEngine;
using System.Collections;
using com.torvinex.wolf.config;

/// <summary>
/// View component specific to drone pad entities.
/// </summary>
public class DronePadViewComponent : ViewComponent
{
    public enum DeployState
    {
        Empty,
        Releasing,
        Full,
        Reclaiming
    }
    /// <summary>
    /// Found in Awake. If it is null, no clip plays and LateUpdate never advances the state out of
    /// Releasing or Reclaiming.
    /// </summary>
    private UnityEngine.Animation animationComponent;

    [SerializeField]
    public VFXNodeHolder VFXNodeHolder;

    private DeployState currentState;

    private void Awake()
    {
        animationComponent = GetComponentInChildren<UnityEngine.Animation>();
    }

    public override void OnInit()
    {
        base.OnInit();

        // Every pad starts out holding its drone.
        PlayAnimationOnModel("full_idle", WrapMode.Loop);
        currentState = DeployState.Full;
    }

    public void PrepareFor3DPortrait(BuildingTemplate template)
    {
        if(animationComponent != null)
        {
            animationComponent.Stop();
        }
        GameObject dronePosobj = GetDroneSpawnNode();
        TroopTemplate troop = Config.Globals.defaultDroneTemplate;
        if( dronePosobj != null && dronePosobj.transform != null
            && troop != null )
        {
            // The position is captured now and applied in the asynchronous callback.
            Vector3 p = dronePosobj.transform.position;
            
            UnityAsset asset = EntityTemplateCommonUtils.GetPrefab(troop);
            if(asset != null)
            {
                ResourceLoader.Instance.LoadAsync(asset.id, delegate (UnityEngine.Object prefab)
                {
                    if(prefab != null)
                    {
                        GameObject obj = Instantiate(prefab as GameObject);
                        // The spawn node is checked again because it may be destroyed before the
                        // load completes.
                        if(obj != null && dronePosobj != null)
                        {
                            obj.transform.position = p;
                            obj.transform.parent = dronePosobj.transform;
                            obj.transform.localScale = new Vector3(1f, 1f, 1f);
                        }
                    }
                });
            }

        }

    }

    public GameObject GetDroneSpawnNode()
    {
        System.Collections.Generic.ICollection<GameObject> n = VFXNodeHolder != null ? VFXNodeHolder.FxNodes : null;
        return n != null ? VFXUtils.GetNodeOfType(n, VFXNodeType.TroopSpawn, -1) : null;
    }

    public DeployState GetDeployState()
    {
        return currentState;
    }

    protected void LateUpdate()
    {
        if(animationComponent != null)
        {
            // Once a clip has finished, isPlaying turns false and the state moves to its resting
            // value.
            if(currentState == DeployState.Reclaiming && !animationComponent.isPlaying)
            {
                currentState = DeployState.Full;
                PlayAnimationOnModel("full_idle", WrapMode.Loop);
            }
            else if(currentState == DeployState.Releasing && !animationComponent.isPlaying)
            {
                currentState = DeployState.Empty;
                PlayAnimationOnModel("empty_idle", WrapMode.Loop);
            }
        }
    }
    public void DroneRelease()
    {
        if(currentState == DeployState.Full)
        {
            currentState = DeployState.Releasing;
            // Ignored unless the pad is Full, so repeated calls don't restart the clip.
            PlayAnimationOnModel("take_off", WrapMode.Once);
        }
    }
    public void DroneReturn()
    {
        if(currentState == DeployState.Empty)
        {
            currentState = DeployState.Reclaiming;  
            // Ignored unless the pad is Empty.
            PlayAnimationOnModel("land", WrapMode.Once);
        }
    }
    /// <summary>
    /// Returns false when there is no Animation, no clip with that name, or that clip is already
    /// playing; in the last case the wrap mode is left as it was.
    /// </summary>
    private bool PlayAnimationOnModel(string animationId, WrapMode wrapping)
    {
        if(animationComponent != null)
        {
            UnityEngine.AnimationState ani = animationComponent[animationId];
            if(ani != null && !animationComponent.IsPlaying(ani.name))
            {
                ani.wrapMode = wrapping;
                animationComponent.Play(ani.name);
                return true;
            }
        }
        return false;
    }

    public bool HasReleased() {
        // True only after the take_off clip has finished, not while it is still releasing.
        return currentState == DeployState.Empty;
    }

}
