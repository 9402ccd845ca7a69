/*
 * Represents one player input at a tick: a kind tag, the tick number, two optional seeds, and
 * nested payloads for a troop deploy, a boost deploy, a camera state and a unit technique. ReadKey
 * decodes keys 1 to 4 and 10, 12, 13 and 14, skipping the rest, such as 11. Write always emits the
 * kind and tick, then each seed only when non-zero and each payload only when non-null. The tag
 * and the payloads are set independently, and no code here ties one to the other.
 */
using raksha;
using System.ComponentModel;
using System;

namespace com.torvinex.wolf.model {
public class PlayerInputTO : ProtoItem {
    public const int KEY_TYPE = 1;
    public const int KEY_TICK_NUMBER = 2;
    public const int KEY_SEED_AT_TICK = 3;
    public const int KEY_SEED2_AT_TICK = 4;
    public const int KEY_DEPLOY_TROOP = 10;
    public const int KEY_DEPLOY_BOOST = 12;
    public const int KEY_CAMERA = 13;
    public const int KEY_UNIT_TECHNIQUE = 14;
    /// <summary>
    /// This Type is the nested enum declared below, not System.Type. Inside the class, the nested
    /// name is found before the imported System namespace.
    /// </summary>
    public Type type;
    public uint tickNumber;
    [DefaultValueAttribute(0)]
    public int seedAtTick;
    [DefaultValueAttribute(0)]
    public int seed2AtTick;
    [DefaultValueAttribute(null)]
    public PlayerInputDeployTroopTO deployTroop;
    [DefaultValueAttribute(null)]
    public PlayerInputDeployBattleBoostTO deployBoost;
    [DefaultValueAttribute(null)]
    public PlayerInputCameraTO camera;
    [DefaultValueAttribute(null)]
    public PlayerInputUnitTechniqueTO unitTechnique;
    public PlayerInputTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_TYPE:
            // The unsigned wire value is cast through int to the enum; for example, 6 gives
            // UnitTechnique. A value past 12 still yields an unnamed enum value instead of
            // failing.
            type = (Type)(int)_input.ReadUint();
            break;
        case KEY_TICK_NUMBER:
            tickNumber = _input.ReadUint();
            break;
        case KEY_SEED_AT_TICK:
            seedAtTick = _input.ReadInt();
            break;
        case KEY_SEED2_AT_TICK:
            seed2AtTick = _input.ReadInt();
            break;
        case KEY_DEPLOY_TROOP:
            deployTroop = (PlayerInputDeployTroopTO)_input.ReadObject(typeof(PlayerInputDeployTroopTO));
            break;
        case KEY_DEPLOY_BOOST:
            deployBoost = (PlayerInputDeployBattleBoostTO)_input.ReadObject(typeof(PlayerInputDeployBattleBoostTO));
            break;
        case KEY_CAMERA:
            camera = (PlayerInputCameraTO)_input.ReadObject(typeof(PlayerInputCameraTO));
            break;
        case KEY_UNIT_TECHNIQUE:
            unitTechnique = (PlayerInputUnitTechniqueTO)_input.ReadObject(typeof(PlayerInputUnitTechniqueTO));
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        // Casting through int back to uint reverses the cast made on read, so a round trip keeps
        // the numeric tag.
        _output.Write((uint)KEY_TYPE, (uint)(int)type);
        _output.Write((uint)KEY_TICK_NUMBER, tickNumber);
        if (seedAtTick != 0) {
            _output.Write((uint)KEY_SEED_AT_TICK, seedAtTick);
        }
        if (seed2AtTick != 0) {
            _output.Write((uint)KEY_SEED2_AT_TICK, seed2AtTick);
        }
        if (deployTroop != null) {
            _output.Write((uint)KEY_DEPLOY_TROOP, deployTroop);
        }
        if (deployBoost != null) {
            _output.Write((uint)KEY_DEPLOY_BOOST, deployBoost);
        }
        if (camera != null) {
            _output.Write((uint)KEY_CAMERA, camera);
        }
        if (unitTechnique != null) {
            _output.Write((uint)KEY_UNIT_TECHNIQUE, unitTechnique);
        }
    }

    /// <summary>
    /// Members are numbered from 0 in declaration order, so Unknown is 0. That is what a newly
    /// built input, or one read without key 1, holds.
    /// </summary>
    public enum Type
    {
        Unknown,
        DeployTroop,
        DeployBuilding,
        DeployBoost,
        Ended,
        Camera,
        UnitTechnique,
        Unused7,
        Unused8,
        Unused9,
        Unused10,
        Unused11,
        Unused12
    }
}
}
