/*
 * Singleton that gives UI sprites in two ways: some are read straight from inspector-filled arrays
 * and dictionaries keyed by enum value or name, and others are built from textures loaded out of
 * named asset bundles. Every bundle lookup goes through GetSprite, which answers at once from a
 * shared cache or starts a coroutine on this component that loads the texture, wraps it in a
 * sprite and caches it before calling back. Overloads that take an Image pass the result to
 * ShowSprite, which fades the new sprite in. Asset names are built from type values, levels or
 * ids, one naming scheme per bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Entities.Outposts;
using Prosper.GameEvents;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Events;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIImageHandler : SingletonSerializedMonoBehaviour<UIImageHandler>
{
    [Header("General")]
    public Sprite GenericSprite;
    public Sprite GenericTransparentSprite;
    public Sprite LockedSprite;
    public Sprite AddSprite;
    public Sprite GenericAvatarSprite;

    [Header("Search")]
    public Sprite SearchStationIcon;
    public Sprite SearchFleetIcon;
    public Sprite SearchPlayerIcon;

    [Header("Buildings")]
    public BuildingTypeSprites[] BuildingTypes;

    [Header("Cards")]
    public Dictionary<string, Sprite> CardSlotIcons;
    public Sprite[] CardTypeBackgrounds;
    public Sprite[] CardRarityIcons;
    public Sprite[] CardRarityGlows;
    public Sprite[] CardTypeIcons;

    [Header("GameEvents")]
    public Sprite[] MissionIcons;
    public Sprite FleetEventIcon;
    public Sprite StarMissionIcon;

    [Header("Notifications")]
    public Sprite[] NotificationTypeIcons;

    [Header("Operations")]
    public OperationSprite[] OperationSprites;

    [Header("Bundles")]
    public Dictionary<int, string> BundleTypeSpriteNames = new Dictionary<int, string>();

    #region Cards
    public Sprite GetCardTypeBackground(CardType type)
    {
        var index = (int)type;
        // Indexed by the card type's integer value; out-of-range values give null instead of
        // throwing.
        return index >= 0 && index < CardTypeBackgrounds.Length
            ? CardTypeBackgrounds[index]
            : null;
    }

    public void GetCardArtwork(int id, Action<Sprite> action)
    {
        // Id zero returns without ever calling the callback.
        if (id == 0)
        {
            return;
        }
        // Card art is named by the decimal id: id 42 loads "42" from the cards bundle.
        GetSprite(id.ToString(), action, "cards");
    }
	#endregion

	#region Bundles
	public void GetBundleArtwork(int id, Action<Sprite> action)
	{
		var bundleSpriteName = BundleTypeSpriteNames[id];

		GetSprite(bundleSpriteName, action, "bundles");
	}
	#endregion

	#region Caches

	public void GetCacheArtwork(CacheType cacheType, CacheRarity cacheRarity, Action<Sprite> action)
	{
		// The enum names of type and rarity are joined with an underscore.
		string assetName = string.Format("{0}_{1}", cacheType, cacheRarity);
		GetSprite(assetName, action, "caches");
	}

	#endregion

	#region Units

	public void GetOfficerArtwork(UnitType type, Action<Sprite> action)
    {
        // {0:00} pads the numeric type value to two digits and the enum name follows, so a type
        // with value 3 named X becomes "03_X".
        string assetName = string.Format("{0:00}_{1}", (byte)type, type);

        GetSprite(assetName, action, "officers");
    }

    public void GetShipArtwork(UnitType type, Action<Sprite> action)
    {
        string assetName = string.Format("{0:00}_{1}", (byte)type, type);

        GetSprite(assetName, action, "ships");
    }

    public void GetFleetArtwork(UnitType type, Image image)
    {
        // Wraps the callback form so the loaded sprite fades into the given image.
        GetFleetArtwork(type, sprite => ShowSprite(image, sprite));
    }

    public void GetFleetArtwork(UnitType type, Action<Sprite> action)
    {
        string assetName = string.Format("{0:00}_{1}", (byte)type, type);

        GetSprite(assetName, action, "fleets");
    }

	#endregion

	#region Buildings

	public void GetBuildingArtwork(int typeId, bool asBluePrint, Image image)
    {
        GetBuildingArtwork(typeId, asBluePrint, sprite =>  ShowSprite(image, sprite));
    }

    public void GetBuildingArtwork(int typeId, bool asBluePrint, Action<Sprite> action)
    {
        // Looks up the configured sprite ids for this building type; a type with no entry throws.
        var buildingPrefab = BuildingTypes.FirstOrDefault(t => t.TypeId == typeId);
        if (buildingPrefab == null) { throw new NullReferenceException();}

        // Index 1 (the literal Buildings) comes first and the chosen id is padded to two digits,
        // so blueprint id 7 gives "Buildings_07".
        var assetName = string.Format("{1}_{0:00}", asBluePrint ? buildingPrefab.SpriteBluePrintId : buildingPrefab.SpriteBuildingId, "Buildings");

        GetSprite(assetName, action, "buildings");
    }

	#endregion

	#region Outposts
    public void GetOutpostArtwork(OutpostType type, bool asBluePrint, Image image)
    {
        GetOutpostArtwork(type, asBluePrint, sprite => ShowSprite(image, sprite));
    }

    public void GetOutpostArtwork(OutpostType type, bool asBluePrint, Action<Sprite> action)
    {
        // The enum name is followed by _0 for the blueprint art or _1 for the built art.
        var assetName = $"{type}" + (asBluePrint ? "_0" : "_1");

        GetSprite(assetName, action, "outposts");
    }
    #endregion

    #region Players
    public void GetAvatarSprite(string key, Action<Sprite> action)
    {
        // Only an empty key gets the generic avatar at once; null is not equal to empty and goes
        // on to GetSprite.
        if (string.Equals(key, string.Empty))
        {
            action.Invoke(GenericAvatarSprite);
        }
        else
        {
            GetSprite(key, action, "avatar_temp");
        }
    }
	#endregion

	#region Cards

	public Sprite GetCardSlotIcon(string iconName)
    {
        // A missing name gives null instead of throwing.
        return CardSlotIcons.ContainsKey(iconName) ? CardSlotIcons[iconName] : null;
    }

    public Sprite GetCardTypeIcon(CardType type)
    {
        var index = (int) type;
        return index >= 0 && index < CardTypeIcons.Length ? CardTypeIcons[index] : null;
    }

    public Sprite GetCardRarityIcon(CardRarity rarity)
    {
        var index = (int)rarity;
        return index >= 0 && index < CardRarityIcons.Length ? CardRarityIcons[index] : null;
    }

    public Sprite GetCardRarityGlow(CardRarity rarity)
    {
        var index = (int)rarity;
        return index >= 0 && index < CardRarityGlows.Length ? CardRarityGlows[index] : null;
    }
	#endregion

	#region Game Events

	/// <summary>
	/// For GameEvent list
	/// </summary>
	public Sprite GetGameEventIcon(GameEvent gameEvent)
    {
        switch (gameEvent.Type)
        {
            case GameEventType.Fleet:
                return FleetEventIcon;
            case GameEventType.Mission:
                // Mission events are cast to Mission to read their mission type, whose integer
                // value indexes MissionIcons.
                return MissionIcons[(int) ( (Mission) gameEvent ).MissionType];
            case GameEventType.SolarFlare:
                return StarMissionIcon;
            default:
                // Any other event type falls back to the generic sprite.
                return GenericSprite;
        }
    }

    /// <summary>
    /// For GameEventDetail
    /// </summary>
    public void GetGameEventArtwork(GameEvent gameEvent, Action<Sprite> action)
    {
        var assetBundleName = "game_event_backgrounds";
		string assetName;
        // Event types not listed here never call the callback.
        switch (gameEvent.Type)
        {
            case GameEventType.Fleet:
                // A fleet event of level 3 loads "Event3".
                assetName = "Event" + gameEvent.Level;
                GetSprite(assetName, action, assetBundleName);
                break;
			case GameEventType.Mission:
				assetName = GetMissionAssetName((Mission)gameEvent);
				GetSprite(assetName, action, assetBundleName);
				break;
			case GameEventType.SolarFlare:
				assetName = "SolarFlareMission";
				GetSprite(assetName, action, assetBundleName);
				break;
        }
    }

    private string GetMissionAssetName(Mission mission)
    {
        switch (mission.MissionType)
        {
            case MissionType.Alien:
                return "Alien" + mission.Level;
            case MissionType.Defense:
                return "Defense" + mission.Level;
            case MissionType.Offense:
                return "Offense" + mission.Level;            
			case MissionType.Recon:
                return "Recon" + mission.Level;
            default:
                // Unlisted mission types fall back to the level-1 alien background.
                return "Alien1";
        }
    }

    #endregion

    #region Operations

    public Sprite GetOperationSprite(MovementType type)
    {
        var os = GetOperationSpriteObject(type);

		//Return a generic icon
        return os != null ? os.Sprite : GetOperationSpriteObject(MovementType.Explore).Sprite;
    }

    private OperationSprite GetOperationSpriteObject(MovementType type)
    {
        return OperationSprites.FirstOrDefault(os => os.Type == type);
    }


    #endregion

    #region Shared

    private void GetSprite(string assetName, Action<Sprite> action, string assetBundleName)
    {
        // The key joins bundle and asset name with no separator, so bundle cards with asset 42
        // gives "cards42"; the cache lives on the loader and is shared with its other users.
        var key = assetBundleName + assetName;
		var assetCache = SingletonSerializedMonoBehaviour<AssetBundleLoader>.Instance.ObjectCache;
		if (assetCache.ContainsKey(key))
        {
			action.Invoke((Sprite) assetCache[key]);
			return;
        }
        // The coroutine runs on this component, so it stops if this object is deactivated or
        // destroyed before the load finishes.
        StartCoroutine(SingletonSerializedMonoBehaviour<AssetBundleLoader>.Instance.GetAsset<Texture2D>(assetBundleName, assetName, tex =>
        {
            // Checked again because overlapping requests for the same key can both miss before
            // either load finishes; the first to finish builds the sprite and later ones reuse it.
            if (assetCache.ContainsKey(key) == false)
            {
                // The sprite covers the whole texture, with its pivot at the center, 100 pixels
                // per unit and a full-rect mesh.
                var sprite = Sprite.Create(tex, new Rect(0, 0, (tex).width, (tex).height), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.FullRect);
                sprite.texture.filterMode = FilterMode.Trilinear;
                // A negative mip bias makes sampling pick sharper mip levels.
                sprite.texture.mipMapBias = -0.5f;
                sprite.texture.wrapMode = TextureWrapMode.Clamp;
				assetCache.Add(key, sprite);
            }

			action.Invoke((Sprite) assetCache[key]);
		}, this));
    }

    private static void ShowSprite(Image image, Sprite sprite)
    {
        // Unity's overloaded null check also catches an Image that has already been destroyed.
        if (image == null) return;

        // Running tweens are killed first so an earlier fade cannot overwrite this one.
        image.DOKill();
        image.sprite = sprite;
        image.Alpha(0);
        // Starts fully transparent and fades to opaque over 0.3 seconds after a random delay of up
        // to 0.2 seconds.
        image.DOFade(1, 0.3f).SetDelay( UnityEngine.Random.Range(0, 0.2f));
    }
    #endregion
}

/// <summary>
/// Maps a building type id to the numeric ids that name its built and blueprint sprites in the
/// buildings bundle.
/// </summary>
[Serializable]
public class BuildingTypeSprites
{
    public int TypeId;
    public int SpriteBuildingId;
    public int SpriteBluePrintId;
}

/// <summary>
/// Pairs a movement type with the icon that GetOperationSprite returns for it.
/// </summary>
[Serializable]
public class OperationSprite
{
    public MovementType Type;
    public Sprite Sprite;
}

/// <summary>
/// Pairs a unit type with a sprite.
/// </summary>
[Serializable]
public class ShipSprite
{
    public UnitType Type;
    public Sprite Sprite;
}
