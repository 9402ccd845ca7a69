/*
 * An NGUI widget that shows a 3D object through a separate content camera. In viewport mode the
 * camera draws straight into the widget's screen rectangle during OnRenderObject. In texture mode
 * it draws into a render texture that a child UITexture shows, refreshed in LateUpdate. Init finds
 * or creates the content object holding the camera and the object container, detached from the
 * widget; it is shown, hidden and destroyed along with the widget. Setup puts an object in the
 * container, and DoRender builds an off-centre frustum, moves the container to the camera's layer
 * and sets material alpha before rendering.
 */
using UnityEngine;

public class SAUICameraWidget : UIWidget
{
  /// <summary>
  /// Only materials with this shader property get the widget's colour and alpha in DoRender.
  /// </summary>
  private const string COLOR_PROPERTY_NAME = "_Color";
  
  [SerializeField]
  public SACameraWidgetContentHandle contentPrefab;
  public SACameraWidgetContentHandle content;

  [SerializeField]
  private GameObject innerScene;

  [SerializeField]
  private Camera renderCamera;

  [SerializeField]
  private GameObject objectContainer;

  /// <summary>
  /// Serialized starting mode; changing it at runtime through TextureRenderMode switches modes
  /// immediately.
  /// </summary>
  [SerializeField]
  private bool textureRenderMode;

  /// <summary>
  /// When true, texture mode re-renders every LateUpdate even if nothing is animating.
  /// </summary>
  [SerializeField]
  public bool ContinuousRenderToTextureOverride;

  public Camera RenderCamera
  {
    // Reads through content, so it is unusable until Init has produced content.
    get { return content.renderCamera; }
  }

  public bool TextureRenderMode
  {
    get { return textureRenderMode; }
    set
    {
      if (value != textureRenderMode)
      {
        textureRenderMode = value;
        UpdateRenderMode();
      }
    }
  }

  protected override void Awake()
  {
    base.Awake();
    Init();
  }

  private void Init()
  {
    // A prefab instance wins. Otherwise the handle is added to innerScene or to the render
    // camera's object, and the container falls back from objectContainer to innerScene to the
    // camera's object.
    if (content == null && contentPrefab != null)
    {
      content = Instantiate(contentPrefab.gameObject).GetComponent<SACameraWidgetContentHandle>();
    }
    else if (innerScene != null || renderCamera != null)
    {
      content = (innerScene != null ? innerScene : renderCamera.gameObject).AddMissingComponent<SACameraWidgetContentHandle>();
      content.renderCamera = renderCamera;
      content.objectContainer = objectContainer != null ? objectContainer : innerScene != null ? innerScene : renderCamera.gameObject;
    }

    if (content != null)
    {
      // Moved to the scene root, keeping its local transform, so it no longer follows the widget's
      // hierarchy.
      content.gameObject.transform.SetParent(null, false);
    }
  }

  private RenderTexture renderTexture;
  private UITexture uiTexture;

  private readonly System.Collections.Generic.List<Material> materialsWithColor = new System.Collections.Generic.List<Material>();

  private Animator[] containedAnimators;
  private Animation[] containedAnimations;

  /// <summary>
  /// MinValue forces the first UpdateViewScale call to compute viewScale.
  /// </summary>
  private float previousFieldOfView = float.MinValue;
  private float previousNearClipPlane = float.MinValue;
  private float previousHeight;
  private float viewScale;

  private bool needsRender = true;

  public bool IsClipped { get; private set; }

  /// <summary>
  /// Shared by all widgets. For example, a 200x100 widget with 2 gets a 400x200 texture.
  /// </summary>
  public static float TextureOverScale = 1f;

  protected void Start()
  {
    base.Start();
    // Applies the serialized mode once the widget starts.
    UpdateRenderMode();
  }

  protected override void OnInit()
  {
    base.OnInit();
  }

  protected override void OnEnable()
  {
    base.OnEnable();
    if (content)
    {
      content.gameObject.SetActive(true);
    }
  }

  protected override void OnDisable()
  {
    if (content)
    {
      content.gameObject.SetActive(false);
    }
  
    base.OnDisable();
  }

  protected void OnDestroy()
  {
    if (content)
    {
      Destroy(content.gameObject);
    }
  }

  public void Setup(GameObject gameObject, float scale, float alpha = 1.0f)
  {
    this.alpha = alpha;

    if (content == null)
    {
      Init();
    }

    // Any object placed by an earlier Setup is destroyed first, so the container holds one object.
    GameObjectUtils.DestroyChildren(content.objectContainer, false);

    gameObject.transform.parent = content.objectContainer.transform;
    gameObject.transform.localRotation = Quaternion.identity;
    gameObject.transform.localPosition = Vector3.zero;
    // A scale of 0 means unit scale.
    gameObject.transform.localScale = (scale == 0) ? Vector3.one : new Vector3(scale, scale, scale);

    materialsWithColor.Clear();

    var animators = gameObject.GetComponentsInChildren<Animator>(true);
    foreach (var anim in animators)
    {
      // Keeps animators updating even when they are not seen by any camera.
      anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
    }

	var renderers = gameObject.GetComponentsInChildren<Renderer>(true);
	foreach(var rend in renderers)
	{
		// Renderers take the content's layer; DoRender then switches the whole container to the
		// camera's layer only while it renders.
		rend.gameObject.layer = content.gameObject.layer;
		// Reading materials gives this renderer its own material instances, so the colour changes
		// in DoRender do not touch shared materials.
		foreach (var mat in rend.materials)
		{
			if (mat.HasProperty(COLOR_PROPERTY_NAME))
			{
				materialsWithColor.Add(mat);
			}
		}
	}

    // Unlike the pass above, these exclude inactive objects; LateUpdate uses them to decide
    // whether a new snapshot is needed.
    containedAnimators = gameObject.GetComponentsInChildren<Animator>();
    containedAnimations = gameObject.GetComponentsInChildren<Animation>();
    needsRender = true;
  }

  void UpdateRenderMode()
  {
    if (textureRenderMode)
    {
      SetupRenderTextureMode();
    }
    else
    {
      SetupViewportMode();
    }
  }

  void SetupRenderTextureMode()
  {
    CreateTargetUITexture();
    EnsureRenderTexture();
    needsRender = true;
  }

  void CreateTargetUITexture()
  {
    if (uiTexture == null)
    {
      // The texture stretches over the widget through its anchors and draws at the widget's depth.
      uiTexture = new GameObject("camera texture", typeof(UITexture)).GetComponent<UITexture>();
      uiTexture.transform.parent = transform;
      uiTexture.transform.localScale = Vector3.one;
      uiTexture.transform.localPosition = Vector3.zero;
      uiTexture.transform.localRotation = Quaternion.identity;
      uiTexture.width = width;
      uiTexture.height = height;
      uiTexture.leftAnchor.Set(transform, 0, 0);
      uiTexture.rightAnchor.Set(transform, 1, 0);
      uiTexture.bottomAnchor.Set(transform, 0, 0);
      uiTexture.topAnchor.Set(transform, 1, 0);
      uiTexture.depth = depth;
    }
  }

  void SetupViewportMode()
  {
    if (uiTexture)
    {
      // Leaving texture mode removes the UITexture and returns the temporary texture.
      GameObjectUtils.Destroy(uiTexture.gameObject);
    }

    if (renderTexture)
    {
      RenderTexture.ReleaseTemporary(renderTexture);
      renderTexture = null;
    }
  }

  void LateUpdate()
  {
    if (TextureRenderMode && uiTexture)
    {
    	// A still object is rendered once and then kept. It is re-rendered only when flagged, when
    	// overridden, or while an animator is enabled or an Animation is playing.
    	if (needsRender || ContinuousRenderToTextureOverride || 
          (containedAnimators != null && System.Array.Exists(containedAnimators, (Animator a) => a.enabled)) ||
          (containedAnimations != null && System.Array.Exists(containedAnimations, (Animation a) => a.enabled && a.isPlaying)))
		{
			EnsureRenderTexture();
			SnapshotToRenderTexture(renderTexture);
			needsRender = false;
		}
    }
  }

  void EnsureRenderTexture()
  {
    var width = Mathf.RoundToInt(this.width * TextureOverScale);
    var height = Mathf.RoundToInt(this.height * TextureOverScale);

    // A new texture is taken only when the size changes, for example after the widget is resized.
    if (renderTexture == null || renderTexture.width != width || renderTexture.height != height)
    {
      // Release the old one early
      if (renderTexture != null)
      {
        RenderTexture.ReleaseTemporary(renderTexture);
      }

      renderTexture = RenderTexture.GetTemporary(width, height, 16);
      // Hands the new texture to the AutoReleaseUITexture on the UITexture object, adding that
      // component if absent.
      uiTexture.gameObject.AddMissingComponent<AutoReleaseUITexture>().Set(renderTexture);
    }
  }

  public void OnRenderObject()
  {
    // Only render if we are in viewport render mode. Texture render mode happens in LateUpdate.
    if (TextureRenderMode)
    {
    	return;
    }

    var targetCamera = RootUI.Instance.Camera.cachedCamera;

    // Draws only during the UI camera's pass; other cameras rendering this frame skip it.
    if (content.renderCamera && Camera.current == targetCamera)
    {
      // The essential size/position of the widget on screen
      var bounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);
      var widgetMin = targetCamera.WorldToScreenPoint(bounds.min);
      var widgetMax = targetCamera.WorldToScreenPoint(bounds.max);
      var widgetCenter = targetCamera.WorldToScreenPoint(bounds.center);
      var cameraPixelRect = Camera.current.pixelRect;

      // Clip to current camera bounds
      var visible = widgetMin.x < cameraPixelRect.xMax && widgetMax.x >= cameraPixelRect.xMin && widgetMin.y < cameraPixelRect.yMax && widgetMax.y >= cameraPixelRect.yMin;
      // Recomputed each pass; ClipMinMax may set it again when edges are clamped.
      IsClipped = !visible;
      if (visible)
      {
        ClipMinMax(ref widgetMin, ref widgetMax, cameraPixelRect.min, cameraPixelRect.max);
      }

      // Check parent hierarchy to see if any panels hard clip. Note: if there are other reasons to
      // be not visible, there is no need to continue with the parents.
      for (var parent = transform; parent != null && visible != false; parent = parent.parent)
      {
        var panel = parent.GetComponent<UIPanel>();
        if (panel != null && panel.hasClipping)
        {
          // finalClipRegion holds centre x,y and size z,w in panel space. For example
          // (0,0,200,100) gives corners (-100,-50) and (100,50) before they are projected to
          // screen.
          var r = panel.finalClipRegion;
          var hs = new Vector3(r.z * 0.5f, r.w * 0.5f);
          var v0 = new Vector3(r.x, r.y);
          var v1 = targetCamera.WorldToScreenPoint(panel.transform.TransformPoint(v0 - hs));
          var v2 = targetCamera.WorldToScreenPoint(panel.transform.TransformPoint(v0 + hs));
          ClipMinMax(ref widgetMin, ref widgetMax, v1, v2);

          // Becomes false when clipping leaves no width or height, which also ends the loop.
          visible = widgetMax.x > widgetMin.x && widgetMax.y > widgetMin.y;
        }
      }

      if (visible)
      {
        // Update the content camera to match.
        var pixelRect = Rect.MinMaxRect(widgetMin.x, widgetMin.y, widgetMax.x, widgetMax.y);
        content.renderCamera.pixelRect = pixelRect;

        // These are the distances from the projected centre to each clipped edge. When the widget
        // is clipped the frustum becomes asymmetric and shows only the matching slice of the
        // scene. For example, x 0..100 with centre 50 clipped to 20..100 gives left 30 and right
        // 50.
        var widgetCenter_x = widgetCenter.x - widgetMin.x;
        var widgetCenter_x2 = widgetMax.x - widgetCenter.x;
        var widgetCenter_y = widgetCenter.y - widgetMin.y;
        var widgetCenter_y2 = widgetMax.y - widgetCenter.y;
        // Screen y grows upward, so the distance up to widgetMax is passed as top.
        DoRender(widgetCenter_x, widgetCenter_x2, widgetCenter_y2, widgetCenter_y, widgetMax.y - widgetMin.y);
      }
    }
  }

  void DoRender(float left, float right, float top, float bottom, float height)
  {
    // frustum projection
    UpdateViewScale(height);
    // viewScale turns pixel distances into near-plane units, so the frustum edges line up with the
    // widget's pixels.
    content.renderCamera.projectionMatrix = CreateFrustumMatrix(-left * viewScale, right * viewScale, -bottom * viewScale, top * viewScale, content.renderCamera.nearClipPlane, content.renderCamera.farClipPlane);

    // Temporarily change the layer of the inner scene in order to be rendered by the content camera
    var originalLayer = -1;
    if (content.objectContainer != null)
    {
      originalLayer = content.objectContainer.layer;
      // Uses the lowest layer in the camera's culling mask so the container is seen by the content
      // camera.
      NGUITools.SetLayer(content.objectContainer, GetALayer(content.renderCamera.cullingMask));
    }

    // When rendering on top of a UICamera, the NGUI alpha is ignored
    if (materialsWithColor.Count > 0)
    {
      // Applies the widget's colour with its final alpha to the collected materials.
      var a = CalculateFinalAlpha(Time.frameCount);
      var c = color;
      foreach (var mat in materialsWithColor)
      {
        var materialColor = c;
        materialColor.a = a;
        mat.color = materialColor;
      }
    }

    // Render the scene
    content.renderCamera.Render();

    // Switch the layer back
    if (content.objectContainer)
    {
      NGUITools.SetLayer(content.objectContainer, originalLayer);
    }
  }

  public void SnapshotToRenderTexture(RenderTexture renderTexture)
  {
    // The camera state is saved here and restored afterwards, so viewport mode and other users see
    // it unchanged.
    var backgroundColor = content.renderCamera.backgroundColor;
    var clearFlags = content.renderCamera.clearFlags;
    var targetTexture = content.renderCamera.targetTexture;
    var rect = content.renderCamera.rect;
    var renderingPath = content.renderCamera.renderingPath;

    // Full rect, this texture as the target, and a transparent clear, so only the object has
    // alpha.
    content.renderCamera.rect = Rect.MinMaxRect(0, 0, 1, 1);
    content.renderCamera.targetTexture = renderTexture;
    content.renderCamera.backgroundColor = new Color(0, 0, 0, 0);
    content.renderCamera.clearFlags = CameraClearFlags.SolidColor;

    var halfWidth = renderTexture.width * 0.5f;
    var halfheight = renderTexture.height * 0.5f;
    // Symmetric frustum whose pixel scale comes from the texture height.
    DoRender(halfWidth, halfWidth, halfheight, halfheight, renderTexture.height);

    content.renderCamera.targetTexture = targetTexture;
    content.renderCamera.backgroundColor = backgroundColor;
    content.renderCamera.clearFlags = clearFlags;
    content.renderCamera.rect = rect;
    content.renderCamera.renderingPath = renderingPath;
  }

  int GetALayer(int value)
  {
    // An empty mask gives -1.
    if (value == 0)
    {
      return -1;
    }
  
    var i = 0;
    // Returns the index of the lowest set bit; for example a mask of 8 (binary 1000) gives 3.
    while ((value & 1) == 0)
    {
      value >>= 1;
      ++i;
    }
    return i;
  }

  void UpdateViewScale(float height)
  {
    // Recomputed only when field of view, near plane or pixel height changes.
    if (content.renderCamera.fieldOfView != previousFieldOfView
      || content.renderCamera.nearClipPlane != previousNearClipPlane
      || height != previousHeight)
    {
      var tan = Mathf.Tan(Mathf.Deg2Rad * content.renderCamera.fieldOfView / 2);
      var scale = tan * content.renderCamera.nearClipPlane;
      // Half the near-plane height divided by half the pixel height. For example, fov 60, near 0.3
      // and height 200 give tan 30 ≈ 0.577, times 0.3 ≈ 0.173, divided by 100 ≈ 0.00173 units per
      // pixel.
      viewScale = scale / (height / 2);
      previousFieldOfView = content.renderCamera.fieldOfView;
      previousNearClipPlane = content.renderCamera.nearClipPlane;
      previousHeight = height;
    }
  }

  /// <summary>
  /// Clamps the rectangle to the clip bounds and sets IsClipped whenever any edge moves.
  /// </summary>
  void ClipMinMax(ref Vector3 widgetMin, ref Vector3 widgetMax, Vector2 clipMin, Vector2 clipMax)
  {
    if (widgetMin.x < clipMin.x)
    {
      widgetMin.x = clipMin.x;
      IsClipped = true;
    }
    if (widgetMax.x > clipMax.x)
    {
      widgetMax.x = clipMax.x;
      IsClipped = true;
    }
    if (widgetMin.y < clipMin.y)
    {
      widgetMin.y = clipMin.y;
      IsClipped = true;
    }
    if (widgetMax.y > clipMax.y)
    {
      widgetMax.y = clipMax.y;
      IsClipped = true;
    }
  }

  /// <summary>
  /// Builds an OpenGL-style off-centre perspective matrix. m32 = -1 gives the perspective divide,
  /// and all other elements stay zero.
  /// </summary>
  static Matrix4x4 CreateFrustumMatrix(float left, float right, float bottom, float top, float near, float far)
  {
    float x = (right + left) / (right - left);
    float y = (top + bottom) / (top - bottom);
    float z = -(far + near) / (far - near);
    float w = -2.0F * far * near / (far - near);

    return new Matrix4x4
    {
      m00 = 2.0F * near / (right - left),
      m11 = 2.0F * near / (top - bottom),
      m02 = x,
      m12 = y,
      m22 = z,
      m32 = -1.0F,
      m23 = w,
      m33 = 0.0F
    };
  }
}
