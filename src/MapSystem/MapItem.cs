/*
 * Drives one map marker, either a badge or a beacon, from its cached data. Each frame it turns the
 * hologram toward the map camera and uses the player's distance to decide whether the marker
 * should be hidden. When the cached type changes it sets up sprites and colours again, and it
 * steps a grow, unfold-legs, light-up animation forward or backward. MapTile binds the item and
 * calls Add, after which Update activates it, after a random delay for badges. Remove reparents
 * the item, and the hide animation then runs to its Remove phase, where the object is destroyed.
 * The hide flag, isActive and scheduleForRemoval together choose between Show and Hide.
 */
using System.Collections.Generic;
using CYVANO.API.Model;
using CYVANO.API.Types;
using CYVANO.Common.Audio;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.Services;
using CYVANO.Common.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

namespace CYVANO.MapSystem
{
    public class MapItem : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// Cached data for this marker. Start reads its mapItem as either a badge or a beacon, so
        /// at most one of the two fields below is set.
        /// </summary>
        public MapItemCache mapItemCache;
        MapItemBadge mapItemBadge;
        MapItemBeacon mapItemBeacon;
        public GameObject mapItemBase;
        public GameObject hologramLight;
        public GameObject hologram;
        public GameObject borderSprite;
        public GameObject iconSprite;
        public Sprite badgeBorder;
        public Sprite beaconBorder;
        string badgeTypeName;
        /// <summary>
        /// For badges this is the enum name up to the first underscore; for beacons it is the whole
        /// name. It is compared as a string to choose colours, growth speed and visibility rules,
        /// so it must match the literals used below.
        /// </summary>
        public string badgeTypeClass;
        public bool positional;
        readonly Color32 COLOR_BEACON = new Color32(255, 255, 255, 255);
        readonly Color32 COLOR_BEACON_BORDER = new Color32(48, 175, 194, 255);
        readonly Color32 COLOR_REACTIVE = new Color32(255, 120, 0, 255);
        readonly Color32 COLOR_TRANSITION = new Color32(173, 243, 40, 255);
        readonly Color32 COLOR_PRECIOUS = new Color32(40, 208, 233, 255);
        readonly Color32 COLOR_EXCLUSIVE = new Color32(255, 255, 255, 255);
        readonly Color32 COLOR_EXCLUSIVE_BORDER = new Color32(255, 204, 0, 255);
        /// <summary>
        /// Stays None until ConfigureBadge or ConfigureBeacon runs. Update treats None as not yet
        /// configured and skips distance checks and animation.
        /// </summary>
        public MapItemType currentType = MapItemType.None;
        AnimationPhase animationPhase;
        MapController mapController;
        AssetManager assetManager;
        public bool isDefeated, isUsed;
        public float distance, distanceMeters;
        public float pixelDimension;
        public Camera mapCamera;
        public GameObject player;
        /// <summary>
        /// Starts true, so a badge stays hidden until RevealBadgeByDistance finds the player within
        /// range.
        /// </summary>
        public bool hide = true;
        public bool parallel = true;
        public bool straight = true;
        public bool flip = true;
        [Tooltip("Maximum range in which badges can be seen in meters!"), Range(1f, 150f)]
        public int badgeVisibilityDistance = 50;
        [Tooltip("Maximum range the lights will be turned on in badges and beacons in tiles"), Range(1f, 5f)]
        public float lightActivityDistance = 1.5f;
        /// <summary>
        /// 130 means the legs are folded and 0 means fully unfolded. Show and Hide move it at 260
        /// degrees per second, so each direction takes 0.5 s.
        /// </summary>
        float hingeAngle = 130.0f;
        SpriteRenderer borderSpriteRenderer, iconSpriteRenderer;
        VibrationService vibrationService;
        MapNotificationService mapNotificationService;
        AudioNotificationService audioNotificationService;
        public List<GameObject> hinges;
        /// <summary>
        /// Starts at 0, so Start shrinks the item to nothing until the Scale phase grows it.
        /// </summary>
        float scale;
        /// <summary>
        /// Runs from 0 to 1 and drives the emission, sprite and light colours through the two
        /// colour methods.
        /// </summary>
        float projectorIntensity;
        public bool scheduleForRemoval;
        /// <summary>
        /// Set by Add or OnDisable and consumed by Update, which then activates the item at once or
        /// after a delay.
        /// </summary>
        bool scheduleForAdd;
        public bool isActive;
        float activationDelay;
        /// <summary>
        /// Set on pointer down and cleared on pointer exit, so a click counts only if the pointer
        /// went down on this item without leaving it first.
        /// </summary>
        bool targetActive;

        void Start()
        {
            assetManager = AssetManager.instance;
            vibrationService = VibrationService.instance;
            mapNotificationService = MapNotificationService.instance;
            audioNotificationService = AudioNotificationService.instance;
            var camera = GameObject.FindGameObjectWithTag("MapCamera");
            // If no camera is tagged, mapCamera stays null and Update skips billboarding and
            // distance checks.
            if (camera != null)
            {
                mapCamera = camera.GetComponent<Camera>();
            }

            var playerObject = GameObject.FindGameObjectWithTag("Player");
            if (playerObject != null)
            {
                player = playerObject;
            }
            else
            {
                Debug.LogError("Missing Camera with tag \"MapCamera\" (check if the tag exists and set on the camera)");
            }

            // Without an object named Map, the item builds its own default badge cache so it can
            // still run on its own.
            if (GameObject.Find("Map") != null)
            {
                mapController = GameObject.Find("Map").GetComponent<MapController>();
            }
            else
            {
                mapItemCache = new MapItemCache("0.0", new Vector2(0f, 0f), new MapItemBadge());
                mapItemCache.instance = gameObject;
            }

            borderSpriteRenderer = borderSprite.GetComponent<SpriteRenderer>();
            iconSpriteRenderer = iconSprite.GetComponent<SpriteRenderer>();
            // Gives each base a random yaw between 0 and 80 degrees.
            transform.Find("MapItemBase").localRotation = Quaternion.Euler(0, Random.Range(0f, 80f), 0);
            // Scale is still 0 here, so the item starts invisible.
            transform.localScale = new Vector3(scale, scale, scale);
            hinges.ForEach((GameObject hingeEntry) =>
            {
                hingeEntry.transform.localRotation = Quaternion.Euler(0, 0, hingeAngle);

            });
            // Forces the hologram light to be rendered per vertex rather than per pixel.
            hologramLight.GetComponent<Light>().renderMode =UnityEngine.LightRenderMode.ForceVertex;
            // Intensity 0 makes every colour transparent black, so nothing glows before the
            // Projector phase.
            UpdateProjectorColors(0);
            UpdateProjectionColors(0);
            if (mapItemCache != null)
            {
                // Picks which typed reference Update will watch; if the cached type is neither,
                // the item is never configured.
                if (mapItemCache.mapItemType == typeof(MapItemBadge))
                {
                    mapItemBadge = mapItemCache.mapItem as MapItemBadge;
                }

                else if (mapItemCache.mapItemType == typeof(MapItemBeacon))
                {
                    mapItemBeacon = mapItemCache.mapItem as MapItemBeacon;
                }
            }

            // mapController is only set when an object named Map exists; without one the default
            // cache's latitude 0 is used.
            pixelDimension = GeoTools.PixelDimension(mapController != null ? mapController.deviceLocation.x : 0f);
        }

        void Update()
        {
            if (mapCamera != null)
            {
                BillboardUpdate();
                if (currentType != MapItemType.None)
                {
                    RevealBadgeByDistance();
                }

                // Beacons and positional exclusive badges are kept visible regardless of range.
                if (currentType == MapItemType.Beacon || badgeTypeClass == "Exclusive" && positional)
                {
                    hide = false;
                }
            }

            if (mapItemBadge != null)
            {
                // A type change in the cached data, or no configuration yet, triggers a full
                // setup. Otherwise only the defeated or used flag is refreshed, which can force
                // hiding.
                if (currentType != mapItemBadge.type || currentType == MapItemType.None)
                {
                    ConfigureBadge();
                }
                else
                {
                    UpdateBadge();
                }
            }

            if (mapItemBeacon != null)
            {
                if (currentType != mapItemBeacon.type || currentType == MapItemType.None)
                {
                    ConfigureBeacon();
                }
                else
                {
                    UpdateBeacon();
                }
            }

            if (currentType != MapItemType.None)
            {
                if (!scheduleForRemoval && !hide && isActive)
                {
                    // An item that finished hiding restarts from Scale, because Show has no Remove
                    // case.
                    if (animationPhase == AnimationPhase.Remove)
                    {
                        animationPhase = AnimationPhase.Scale;
                    }

                    Show();
                }
                else
                {
                    // A fully shown item starts fading from Projector, because Hide has no
                    // Complete case.
                    if (animationPhase == AnimationPhase.Complete)
                    {
                        animationPhase = AnimationPhase.Projector;
                    }

                    Hide();
                }
            }

            if (scheduleForAdd)
            {
                if (mapItemBadge != null)
                {
                    // Badges wait 2.5 to 7.5 s; for example, a random value of 1.2 gives 3.7 s.
                    // Clearing the flag at once stops later frames from invoking Activate again.
                    activationDelay = 2.5f + Random.Range(0f, 5f);
                    Invoke(nameof(Activate), activationDelay);
                    scheduleForAdd = false;
                }

                else
                {
                    // Activate clears scheduleForAdd itself, so this runs only once.
                    Activate();
                }
            }
        }

        /// <summary>
        /// Requires the parent to be a MapTile. The item is parked under that tile's cache
        /// transform, and the Hide sequence then runs down to Remove, where the object is
        /// destroyed.
        /// </summary>
        public void Remove()
        {
            transform.parent = transform.parent.GetComponent<MapTile>().mapItemCache;
            scheduleForRemoval = true;
        }

        public void Add()
        {
            scheduleForAdd = true;
        }

        void Activate()
        {
            isActive = true;
            scheduleForAdd = false;
        }

        void OnEnable()
        {
        }

        /// <summary>
        /// Cancels a pending Activate. An item that never became active is flagged to be added
        /// again, so it gets a fresh delay after being re-enabled.
        /// </summary>
        void OnDisable()
        {
            CancelInvoke(nameof(Activate));
            if (!isActive)
            {
                scheduleForAdd = true;
            }
        }

        void Show()
        {
            switch (animationPhase)
            {
                case AnimationPhase.Scale:
                    // Positional exclusive badges grow twice as fast to twice the size: 0.22 per
                    // second up to 0.11, or 0.44 per second up to 0.22. Both take about 0.5 s.
                    if (badgeTypeClass != "Exclusive" || !positional)
                    {
                        scale += 0.22f * Time.deltaTime;
                    }
                    else
                    {
                        scale += 0.44f * Time.deltaTime;
                    }

                    // Each clamp applies only to its own kind, so a positional exclusive badge
                    // passes 0.11 and keeps growing.
                    if (scale > 0.11f)
                    {
                        if (badgeTypeClass != "Exclusive" || !positional)
                        {
                            animationPhase = AnimationPhase.Legs;
                            scale = 0.11f;
                        }
                    }

                    if (scale > 0.22f)
                    {
                        if (badgeTypeClass == "Exclusive" && positional)
                        {
                            animationPhase = AnimationPhase.Legs;
                            scale = 0.22f;
                        }
                    }

                    transform.localScale = new Vector3(scale, scale, scale);
                    break;

                case AnimationPhase.Legs:
                    hingeAngle -= 260f * Time.deltaTime;
                    if (hingeAngle < 0)
                    {
                        animationPhase = AnimationPhase.Projector;
                        hingeAngle = 0;
                    }

                    hinges.ForEach((GameObject hingeEntry) =>
                    {
                        hingeEntry.transform.localRotation = Quaternion.Euler(0, 0, hingeAngle);
                    });
                    break;

                case AnimationPhase.Projector:
                    // Rises 1.5 per second, so it reaches 1 after about 0.67 s.
                    projectorIntensity += 1.5f * Time.deltaTime;
                    if (projectorIntensity > 1)
                    {
                        animationPhase = AnimationPhase.Complete;
                        projectorIntensity = 1;
                    }

                    UpdateProjectorColors(projectorIntensity);
                    UpdateProjectionColors(projectorIntensity);
                    break;

                case AnimationPhase.Complete:
                    break;
            }
        }

        void Hide()
        {
            switch (animationPhase)
            {
                case AnimationPhase.Scale:
                    // Beacon-class items skip shrinking and jump straight to Remove, keeping their
                    // current scale.
                    if (badgeTypeClass == "Beacon")
                    {
                        animationPhase = AnimationPhase.Remove;
                        break;
                    }

                    if (badgeTypeClass != "Exclusive" || !positional)
                    {
                        scale -= 0.22f * Time.deltaTime;
                    }
                    else
                    {
                        scale -= 0.44f * Time.deltaTime;
                    }

                    if (scale < 0)
                    {
                        animationPhase = AnimationPhase.Remove;
                        scale = 0;
                    }

                    transform.localScale = new Vector3(scale, scale, scale);
                    break;

                case AnimationPhase.Legs:
                    // Folds the legs back to 130 degrees in 0.5 s, then hands over to Scale for
                    // shrinking.
                    hingeAngle += 260f * Time.deltaTime;
                    if (hingeAngle > 130)
                    {
                        animationPhase = AnimationPhase.Scale;
                        hingeAngle = 130;
                    }

                    hinges.ForEach((GameObject hingeEntry) =>
                    {
                        hingeEntry.transform.localRotation = Quaternion.Euler(0, 0, hingeAngle);
                    });
                    break;

                case AnimationPhase.Projector:
                    projectorIntensity -= 1.5f * Time.deltaTime;
                    if (projectorIntensity < 0)
                    {
                        animationPhase = AnimationPhase.Legs;
                        projectorIntensity = 0;
                    }

                    UpdateProjectorColors(projectorIntensity);
                    UpdateProjectionColors(projectorIntensity);
                    break;

                case AnimationPhase.Remove:
                    // Without scheduleForRemoval the item waits here, shrunk, until Update
                    // switches it back to Scale.
                    if (scheduleForRemoval)
                    {
                        Destroy(gameObject);
                    }

                    break;
            }
        }

        void BillboardUpdate()
        {
            // The hologram is left unrotated while the icon renderer is disabled.
            if (!iconSpriteRenderer.enabled)
            {
                return;
            }

            if (parallel)
            {
                // Copies the camera's rotation. With straight set, pitch and roll are zeroed so
                // the hologram stays upright and only follows the yaw. Clearing flip negates the
                // pitch and adds 180 degrees of yaw.
                Vector3 newCamRotation = mapCamera.transform.eulerAngles;
                newCamRotation.x = straight ? 0 : newCamRotation.x * (flip ? 1 : -1);
                if (!flip)
                {
                    newCamRotation.y += 180;
                }

                newCamRotation.z = straight ? 0 : newCamRotation.z * -1;
                hologram.transform.rotation = Quaternion.Euler(newCamRotation);
            }

            else
            {
                // Points the hologram at the camera. With flip set, it is then turned 180 degrees
                // around Y and its pitch is negated.
                hologram.transform.LookAt(mapCamera.transform.position, Vector3.up);
                if (flip)
                {
                    Vector3 rotation = hologram.transform.eulerAngles;
                    rotation.x *= -1f;
                    rotation.y += 180;
                    hologram.transform.rotation = Quaternion.Euler(rotation);
                }
            }
        }

        void RevealBadgeByDistance()
        {
            // Inactive items keep their hide state and light untouched until Activate runs.
            if (!isActive)
            {
                return;
            }

            Vector3 playerPosition = player.transform.position;
            Vector3 badgePosition = gameObject.transform.position;
            distance = Vector3.Distance(playerPosition, badgePosition);
            // distance is in world units, and distanceMeters converts it with pixelDimension and a
            // fixed factor. The next line applies the inverse: with pixelDimension 2, 50 m becomes
            // 50 / 2 × 0.01171875 ≈ 0.293 world units.
            distanceMeters = distance * pixelDimension / 0.01171875f;

            float badgeVisibilityRange = (badgeVisibilityDistance / pixelDimension) * 0.01171875f;
            if (currentType != MapItemType.Beacon)
            {
                if ((badgeTypeClass != "Exclusive" || !positional))
                {
                    // Fires light, vibration, notification and sound only on the change from
                    // hidden to visible. Defeated badges stay hidden even in range.
                    if (distance <= badgeVisibilityRange && hide && !isDefeated)
                    {
                        hologramLight.SetActive(true);
                        vibrationService.Vibrate(gameObject);
                        mapNotificationService.Notify(gameObject);
                        audioNotificationService.Play(Sounds.MAP_BADGE_TRANSITION_IN, gameObject);
                        hide = false;
                    }
                    else if (distance > badgeVisibilityRange)
                    {
                        hologramLight.SetActive(false);
                        if (!hide)
                        {
                            audioNotificationService.Play(Sounds.MAP_BADGE_TRANSITION_OUT, gameObject);
                        }

                        hide = true;
                    }
                }
                else
                {
                    // Positional exclusive badges and beacons only switch their light. The
                    // world-unit distance is compared with lightActivityDistance × 3; for example,
                    // 1.5 gives 4.5.
                    if (distance > lightActivityDistance * 3f)
                    {
                        hologramLight.SetActive(false);
                    }
                    else
                    {
                        hologramLight.SetActive(true);
                    }
                }
            }
            else
            {
                if (distance > lightActivityDistance * 3f)
                {
                    hologramLight.SetActive(false);
                }
                else
                {
                    hologramLight.SetActive(true);
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            targetActive = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            targetActive = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (mapController != null)
            {
                if (mapController.OnMapItemInteract != null && targetActive)
                {
                    // If both references were set, the badge range would win. With neither set,
                    // the range is 0, so only a distance of exactly 0 counts as in range.
                    var targetRange = 0;
                    if (mapItemBeacon != null)
                    {
                        targetRange = mapItemBeacon.range;
                    }

                    if (mapItemBadge != null)
                    {
                        targetRange = badgeVisibilityDistance;
                    }

                    Vector3 playerPosition = player.transform.position;
                    Vector3 badgePosition = gameObject.transform.position;
                    distance = Vector3.Distance(playerPosition, badgePosition);
                    // Uses the same metre-to-world conversion as RevealBadgeByDistance.
                    var range = targetRange / pixelDimension * 0.01171875f;
                    if ((badgeTypeClass != "Exclusive" || !positional))
                    {
                        mapController.OnMapItemInteract.Invoke(mapItemCache, distance <= range);
                    }
                    else
                    {
                        // Positional exclusive badges are always reported as within reach.
                        mapController.OnMapItemInteract.Invoke(mapItemCache, true);
                    }
                }
            }
        }

        public void ConfigureBadge()
        {
            MapItemType mapItemType = mapItemBadge.type;
            badgeTypeName = System.Enum.GetName(typeof(MapItemType), mapItemType);
            // The class is the enum name up to the first underscore. A name with no underscore is
            // used whole.
            badgeTypeClass = badgeTypeName.Split('_')[0];
            positional = mapItemBadge.positional;
            isDefeated = mapItemBadge.defeated;
            // The icon sprite is looked up by the full enum name.
            iconSpriteRenderer.sprite = assetManager.GetSprite(Bundles.ASSETS2D, badgeTypeName);

            // Positional exclusive badges use the beacon border and double the light's current
            // range.
            if (badgeTypeClass == "Exclusive" && positional)
            {
                borderSpriteRenderer.sprite = beaconBorder;
                hologramLight.GetComponent<Light>().range *= 2f;
            }
            else
            {
                borderSpriteRenderer.sprite = badgeBorder;
            }

            // Set last, so Update stops calling this until the cached type changes.
            currentType = mapItemType;
        }

        /// <summary>
        /// Only forces hiding. Clearing defeated does not unhide the badge; RevealBadgeByDistance
        /// does that once the player is in range.
        /// </summary>
        public void UpdateBadge()
        {
            isDefeated = mapItemBadge.defeated;
            if (isDefeated)
            {
                hide = true;
            }
        }

        public void ConfigureBeacon()
        {
            MapItemType mapItemType = mapItemBeacon.type;
            badgeTypeName = System.Enum.GetName(typeof(MapItemType), mapItemType);
            // The whole enum name is used, so the Beacon colour and Hide cases apply only when the
            // name is exactly Beacon.
            badgeTypeClass = badgeTypeName;
            positional = false;
            isUsed = mapItemBeacon.used;
            // Every beacon uses the same Energy sprite.
            iconSpriteRenderer.sprite = assetManager.GetSprite(Bundles.ASSETS2D, "Energy");
            borderSpriteRenderer.sprite = beaconBorder;
            currentType = mapItemType;
        }

        /// <summary>
        /// Setting used hides the beacon, but Update sets hide back to false each frame while a
        /// camera exists.
        /// </summary>
        public void UpdateBeacon()
        {
            isUsed = mapItemBeacon.used;
            if (isUsed)
            {
                hide = true;
            }
        }

        /// <summary>
        /// Fades the base's emission from transparent black toward the class colour. Exclusive uses
        /// its border colour, and a class outside these five cases leaves the material unchanged.
        /// </summary>
        void UpdateProjectorColors(float intensity)
        {
            if (string.IsNullOrEmpty(badgeTypeClass))
            {
                SetBaseColor(mapItemBase, new Color32(0, 0, 0, 0), "_EmissionColor");
            }
            else
            {
                switch (badgeTypeClass)
                {
                    case "Beacon":
                        SetBaseColor(mapItemBase, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_BEACON, intensity), "_EmissionColor");
                        break;
                    case "Precious":
                        SetBaseColor(mapItemBase, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_PRECIOUS, intensity), "_EmissionColor");
                        break;
                    case "Transition":
                        SetBaseColor(mapItemBase, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_TRANSITION, intensity), "_EmissionColor");
                        break;
                    case "Reactive":
                        SetBaseColor(mapItemBase, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_REACTIVE, intensity), "_EmissionColor");
                        break;
                    case "Exclusive":
                        SetBaseColor(mapItemBase, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_EXCLUSIVE_BORDER, intensity), "_EmissionColor");
                        break;
                }
            }
        }

        /// <summary>
        /// Each channel is interpolated. For example, Reactive at intensity 0.5 gives about (127,
        /// 60, 0, 127) for the border, icon and light.
        /// </summary>
        void UpdateProjectionColors(float intensity)
        {
            // An unconfigured item ramps toward opaque white.
            if (string.IsNullOrEmpty(badgeTypeClass))
            {
                SetSpriteColor(borderSpriteRenderer, Color32.Lerp(new Color32(0, 0, 0, 0), new Color32(255, 255, 255, 255), intensity), "_Color");
                SetSpriteColor(iconSpriteRenderer, Color32.Lerp(new Color32(0, 0, 0, 0), new Color32(255, 255, 255, 255), intensity), "_Color");
                SetLightColor(hologramLight, Color32.Lerp(new Color32(0, 0, 0, 0), new Color32(255, 255, 255, 255), intensity));
            }
            else
            {
                switch (badgeTypeClass)
                {
                    case "Beacon":
                        SetSpriteColor(borderSpriteRenderer, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_BEACON_BORDER, intensity), "_Color");
                        SetSpriteColor(iconSpriteRenderer, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_BEACON, intensity), "_Color");
                        SetLightColor(hologramLight, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_BEACON, intensity));
                        break;
                    case "Precious":
                        SetSpriteColor(borderSpriteRenderer, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_PRECIOUS, intensity), "_Color");
                        SetSpriteColor(iconSpriteRenderer, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_PRECIOUS, intensity), "_Color");
                        SetLightColor(hologramLight, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_PRECIOUS, intensity));
                        break;
                    case "Transition":
                        SetSpriteColor(borderSpriteRenderer, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_TRANSITION, intensity), "_Color");
                        SetSpriteColor(iconSpriteRenderer, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_TRANSITION, intensity), "_Color");
                        SetLightColor(hologramLight, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_TRANSITION, intensity));
                        break;
                    case "Reactive":
                        SetSpriteColor(borderSpriteRenderer, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_REACTIVE, intensity), "_Color");
                        SetSpriteColor(iconSpriteRenderer, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_REACTIVE, intensity), "_Color");
                        SetLightColor(hologramLight, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_REACTIVE, intensity));
                        break;
                    case "Exclusive":
                        SetSpriteColor(borderSpriteRenderer, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_EXCLUSIVE_BORDER, intensity), "_Color");
                        SetSpriteColor(iconSpriteRenderer, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_EXCLUSIVE, intensity), "_Color");
                        SetLightColor(hologramLight, Color32.Lerp(new Color32(0, 0, 0, 0), COLOR_EXCLUSIVE_BORDER, intensity));
                        break;
                }
            }
        }

        void SetSpriteColor(SpriteRenderer renderer, Color color, string field = "_Color")
        {
            // Reading Renderer.material gives this renderer its own material instance, so the
            // change affects only this item.
            renderer.material.SetColor(field, color);
        }

        void SetLightColor(GameObject light, Color color)
        {
            light.GetComponent<Light>().color = color;
        }

        void SetBaseColor(GameObject itembase, Color color, string field = "_EmissionColor")
        {
            itembase.GetComponent<Renderer>().material.SetColor(field, color);
        }
    }
}
