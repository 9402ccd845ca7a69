/*
 * Switches material rendering features through paired shader keywords, and puts a configured
 * shader onto the skinned meshes under an object. Each feature maps to a keyword prefix. Setting a
 * feature enables PREFIX_ON and disables PREFIX_OFF, or the reverse, and reading it checks which
 * of the two the material carries. SetRemoteShader runs only while its game feature flag is on. It
 * loads the locked-troop material from config and copies that material's shader and two textures
 * onto every material instance of each renderer it finds.
 */
using System;
using System.Linq;

using UnityEngine;

using com.torvinex.wolf.config;

/// <summary>
/// Useful functions for setting up materials for rendering.
/// </summary>
public static class MaterialUtils
{
	public enum EFeature
	{
		Lighting,
		ColoredShadows,
		HalfLambert,
		Emissivity,
		Tinting
	}
	
	/// <summary>
	/// Features with no prefix mapping are ignored, so a new enum value does nothing until
	/// GetKeywordPrefix handles it.
	/// </summary>
	public static void SetMaterialFeature( Material material, EFeature feature, bool state )
	{
		string keywordPrefix = GetKeywordPrefix( feature );
		if ( !string.IsNullOrEmpty( keywordPrefix ) )
		{
			SetKeywordState( material, keywordPrefix, state );
		}
	}

	/// <summary>
	/// The ON keyword is checked first, so a material carrying both keywords reads as true, and one
	/// carrying neither returns defaultValue. A feature with no prefix returns false whatever
	/// defaultValue is.
	/// </summary>
	public static bool GetMaterialFeature( Material material, EFeature feature, bool defaultValue = false )
	{
		bool value = false;
		string keywordPrefix = GetKeywordPrefix( feature );
		if ( !string.IsNullOrEmpty( keywordPrefix ) )
		{
			string onKeyword = FormatKeywordForState( keywordPrefix, true );
			string offKeyword = FormatKeywordForState( keywordPrefix, false );

			if ( Array.IndexOf( material.shaderKeywords, onKeyword ) >= 0 )
			{
				value = true;
			}
			else if ( Array.IndexOf( material.shaderKeywords, offKeyword ) >= 0 )
			{
				value = false;
			}
			else
			{
				value = defaultValue;
			}
		}

		return value;
	}

	/// <summary>
	/// Enabling one keyword and disabling its opposite leaves exactly one of the pair set. For
	/// Lighting and true this enables LIGHTING_ON and disables LIGHTING_OFF.
	/// </summary>
	private static void SetKeywordState( Material material, string keywordPrefix, bool state )
	{
		material.EnableKeyword( FormatKeywordForState( keywordPrefix, state ) );
		material.DisableKeyword( FormatKeywordForState( keywordPrefix, !state ) );
	}

	private static string FormatKeywordForState( string keywordPrefix, bool state )
	{
		return keywordPrefix + ( !state ? "_OFF" : "_ON" );
	}

	private static string GetKeywordPrefix( EFeature feature )
	{
		switch ( feature )
		{
			case EFeature.Lighting:
				return "LIGHTING";
			
			case EFeature.ColoredShadows:
				return "COLOREDSHADOWS";
			
			case EFeature.HalfLambert:
				return "HALFLAMBERT";
			
			case EFeature.Tinting:
				return "TINTING";

			case EFeature.Emissivity:
				return "EMISSIVITY";
			
			default:
				break;
		}
		return string.Empty;
	}

	public static void SetRemoteShader( GameObject rootObject )
	{
		if ( !GameFeatures.Instance.UI_RemoteHoloShader )
		{
			return;
		}

		if ( rootObject == null )
		{
			Logger.DebugCh( "prompts",  "Remote material can't be set -- no root object." );
			return;
		}

		try
		{
			UnityAsset asset = FactionUtils.Resolve( Config.Shared.uiConfig.lockedTroopMaterial, (UnityAsset)null );
			if ( asset == null )
			{
				Logger.DebugCh( "prompts",  "Remote material not resolved." );
				return;
			}

			Material remoteMaterial = ResourceLoader.Instance.Load<Material>( asset );
			if ( remoteMaterial == null )
			{
				Logger.DebugCh( "prompts",  "Remote material null." );
				return;
			}

			// Passing true includes inactive children, so renderers on disabled sub-objects are
			// changed too.
			System.Collections.Generic.IEnumerable<SkinnedMeshRenderer> rendererList = rootObject.GetComponentsInChildren<SkinnedMeshRenderer>( true );
			if ( rendererList == null || !rendererList.Any() )
			{
				Logger.DebugCh( "prompts",  "No renderer found in rootObject using GetComponentsInChildren<SkinnedMeshRenderer>()", rootObject );
				// When the built-in search finds nothing, a manual walk of the transform hierarchy
				// is tried before giving up.
				rendererList = MyGetComponentsInChildren<SkinnedMeshRenderer>( rootObject.transform );
			}

			if ( rendererList == null || !rendererList.Any() )
			{
				Logger.DebugCh( "prompts",  "Remote material can't be set -- no renderer found in rootObject", rootObject);
				return;
			}

			foreach ( var renderer in rendererList )
			{
				// The getter returns the renderer's own material instances as an array copy, so
				// the edited array has to be assigned back below to take effect.
				var materialInstances = renderer.materials;
				for ( int matInstIdx = 0; matInstIdx < materialInstances.Length; ++matInstIdx )
				{
					Material materialInst = materialInstances[ matInstIdx ];
					if ( materialInst == null )
					{
						Logger.DebugCh( "prompts",  "Found null material, continuing." );
						continue;
					}

					Material newMaterialInst = materialInst;
					newMaterialInst.shader = remoteMaterial.shader;
					newMaterialInst.SetTexture( "_Base", remoteMaterial.GetTexture( "_Base" ) );
					newMaterialInst.SetTexture( "_Stripe", remoteMaterial.GetTexture( "_Stripe" ) );
					materialInstances[ matInstIdx ] = newMaterialInst;
				}
				renderer.materials = materialInstances;
			}
		}
		catch ( Exception ex )
		{
			// Exceptions from loading or assignment are logged as warnings and not passed on to
			// callers.
			Logger.WarnCh( "prompts",  "Error applying remote shader.", ex );
		}
	}

	/// <summary>
	/// Depth-first recursive collector. It tests every component on parent against T, then recurses
	/// into each child transform and appends to the one shared list. Enumerating a Transform
	/// includes inactive children.
	/// </summary>
	private static System.Collections.Generic.List<T> MyGetComponentsInChildren<T>( Transform parent, System.Collections.Generic.List<T> components = null ) where T : Component
	{
		if ( components == null )
		{
			components = new System.Collections.Generic.List<T>();
		}
		
		var c = parent.GetComponents<Component>();
		foreach ( var obj in c )
		{
			if ( obj is T )
			{
				components.Add( (T)obj );
			}
		}
		foreach ( Transform child in parent )
		{
			MyGetComponentsInChildren( child, components );
		}

		return components;
	}
}//MaterialUtils
