/*
 * Holds setup data for stepping through screens at several fixed resolutions and saving captures.
 * Each capture pairs a named setup action with an ordered list of coroutine steps that are given a
 * directory string. Screen sizes are kept in a static table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.apelink;

public class ScreenManualTraverser : MonoBehaviour {
    
    private const float screenMenuBuffer = 17f;

    private class ScreenConfig {
        public string Name;
        public Vector2 Size;
        public ScreenConfig(string name, Vector2 size) {
            Name = name;
            Size = size;
        }
    }

    private class CaptureConfig {
        public string Name;
        public SetupDelegate Setup;
        /// <summary>
        /// Each step is a coroutine that is handed the directory, so one step can span several
        /// frames.
        /// </summary>
        public List<CaptureDelegate> Steps;
        public CaptureConfig(string name, SetupDelegate setup, List<CaptureDelegate> steps) {
            Name = name;
            Setup = setup;
            Steps = steps;
        }
    }

    private delegate IEnumerator CaptureDelegate(string directory);
    private delegate void SetupDelegate();

    /// <summary>
    /// Four entries, each given as width by height; every width is larger than its height.
    /// </summary>
    private static ScreenConfig[] screenConfigs = new ScreenConfig[] {
        new ScreenConfig("iPhone4", new Vector2(960, 640)),
        new ScreenConfig("iPhone5", new Vector2(1136, 640)),
        new ScreenConfig("iPad", new Vector2(1024, 768)),
        new ScreenConfig("iPad-Retina", new Vector2(2048, 1536))
    };
}

/// <summary>
/// Sealed component that implements PrefabSymbolic and adds no members of its own.
/// </summary>
public sealed class PrefabSymbolDefinition : MonoBehaviour, PrefabSymbolic { }
