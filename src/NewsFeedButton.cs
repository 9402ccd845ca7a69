/*
 * Holds the thumbnail texture that NewsFeedButtonContainer fills in.
 */
using UnityEngine;
using com.torvinex.wolf.newsconfig;

public class NewsFeedButton : MonoBehaviour {

    public UITexture Thumbnail;
}
