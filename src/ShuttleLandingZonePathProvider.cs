/*
 * Supplies the editable path for a shuttle landing pad. It looks up the pad template in the shared
 * canvas layout config whose derived id matches the stored id, and falls back to the first pad.
 * editMode then selects the launch path or the holding-to-land path, and FixPosition moves a
 * transform to the pad's centre. The id is built from the pad's bounds, so moving or resizing a
 * pad changes its id, and the next lookup falls back to the first pad.
 */
using System;
using System.Linq;
using com.torvinex.wolf.config;
using UnityEngine;

[Serializable]
public class ShuttleLandingZonePathProvider : PathDescription.PathProvider {
  public enum EditMode { Launch, HoldingToLand }

  [HideInInspector] public string landingPathTemplateId;
  public EditMode editMode;

  public LandingPadTemplate GetLandingPathTemplate() {
    CanvasLayoutConfig config = Config.Shared.GetCanvasLayoutById(canvasLayoutConfigId);
    LandingPadTemplate template = ArrayUtils.Find(config.landingZones, lz => (LandingPathId(lz) == landingPathTemplateId));
    if (template == null) {
      template = config.landingZones.FirstOrDefault();
      // The fallback rewrites the stored id so later lookups match directly. With no pads, the
      // template is null and the id becomes "?".
      landingPathTemplateId = LandingPathId(template);
    }
    return template;
  }

  /// <summary>
  /// The id is the bounds centre plus size. For example, min (2,4) and size (6,2) give "5,5 6x2".
  /// Any missing bounds part gives "?".
  /// </summary>
  public static string LandingPathId(LandingPadTemplate st) {
    return ((st == null || st.bounds == null || st.bounds.min == null || st.bounds.size == null)
            ? "?" : (st.bounds.min.x + st.bounds.size.x / 2) + "," + (st.bounds.min.y + st.bounds.size.y / 2) + " " + st.bounds.size.x + "x" + st.bounds.size.y);
  }

  public override TimedPath GetPath() {
    TimedPath tp = null;
    LandingPadTemplate lpt = GetLandingPathTemplate();
    if (lpt != null) {
      switch(editMode) {
        case EditMode.Launch:
          // A missing or empty path is replaced by a new TimedPath stored on the template itself,
          // so edits to the returned path land in the config.
          if (lpt.launch == null || lpt.launch.positions.Length == 0) {
            lpt.launch = new TimedPath();
          }
          tp = lpt.launch;
          break;

        case EditMode.HoldingToLand:
          if (lpt.holdingToLand == null || lpt.holdingToLand.positions.Length == 0) {
            lpt.holdingToLand = new TimedPath();
          }
          tp = lpt.holdingToLand;
          break;
      }
    }

    return tp;
  }

  public override void FixPosition(Transform transform) {
    LandingPadTemplate lpt = GetLandingPathTemplate();
    if (lpt != null) {
      Vector2f min = lpt.bounds.min;
      Vector2f size = lpt.bounds.size;
      if (min != null && size != null) {
        transform.position = TileViewUtils.ModelToView(new Vector3(
            min.x + size.x * 0.5f,
            min.y + size.y * 0.5f,
            0
            ));
      }
    }
  }
}
