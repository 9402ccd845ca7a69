// Stand-in for NGUI's UIFont (NGUI UI library): a font asset that wraps a dynamic font and material,
// or hands on to a replacement font.
using UnityEngine;

public class UIFont : MonoBehaviour
{
    [SerializeField] Font mDynamicFont;
    [SerializeField] Material mMat;
    [SerializeField] UIFont mReplacement;

    public Font dynamicFont { get { return mDynamicFont; } set { mDynamicFont = value; } }

    public Material material { get { return mMat; } set { mMat = value; } }

    public UIFont replacement { get { return mReplacement; } set { mReplacement = value != this ? value : null; } }
}
