/*
 * Gated debug logging for the tile world: each message is built by a callback only when logging is
 * on, can be limited to a chosen set of entities, and is prefixed with the entity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileLogger {

	// It's a public class.
	public TileLogger() { }

    // Statics

    public static bool Enabled = false;
	public static bool NavEnabled = true;

    /// <summary>
    /// An empty list lets every entity log; otherwise only entities in the list do.
    /// </summary>
    public static readonly List<TileEntity> EntitiesFilter = new List<TileEntity>();

    public delegate string TileLogHandler();

    public static void Log(TileLogHandler handler) {
        if (Enabled && handler != null) {
            // The handler runs only after the Enabled check, so costly formatting is skipped when
            // logging is off, and a null result writes nothing.
            string result = handler();
            if (result != null) {
                Logger.LogCh("tileworld", result);
            }
        }
    }

    public static void Log(EntityComponent component, TileLogHandler handler) {
        Log(component.Entity, handler);
    }

    public static void Log(TileEntity entity, TileLogHandler handler) {
        if(Enabled && handler != null) {
            if(EntitiesFilter.Count == 0 || EntitiesFilter.Contains(entity)) {
                string result = handler();
                if (result != null) {
                    Logger.LogCh("tileworld", entity + " " + result);
                }
            }
        }
    }

    public static void LogNav(EntityComponent component, TileLogHandler handler) {
        // Nav logging needs both NavEnabled and Enabled, since it goes through Log.
        if (NavEnabled) {
            Log(component.Entity, handler);
        }
    }

    public static void LogNav(TileEntity entity, TileLogHandler handler) {
        if (NavEnabled) {
            Log(entity, handler);
        }
    }
}
