/*
 * Builds the 2D safehouse backdrop. It reads per-element settings from the Miscellaneous XML
 * config, instantiates the prefab and picks a background picture with a matching shadow picture.
 * Each frame it offsets the man, shadow and smoke layers on x by AccelerometerValue.y times
 * AccSpeed times the element's speed. With GUI effects off, the shadow and smoke objects are
 * destroyed, and Update2D moves them only when effects are on. Update2D sets AccelerometerValue to
 * zero before reading it, so enabled layers are placed at their default x.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using Zenmetor.AssetBundles;

public class SafeHouseScene : MonoBehaviour
{
    /// <summary>
    /// Prefix joined to the picture and shadow names from the config to form asset paths.
    /// </summary>
    private const string SAFEHOUSE_PICTSPATH = "Assets/GUI/Images/";

    private Transform _man2D;
    private Vector3 _defManPosition;
    private Transform _shadow;
    private Vector3 _defShadowPosition;
    private Transform _smokeNear;
    private Vector3 _defSmokeNearPosition;
    private Transform _smokeFar;
    private Vector3 _defSmokeFarPosition;

    public Vector3 AccelerometerValue = Vector3.zero;
    private float AccSpeed = 2.4f;

    void Awake()
    {
        LoadSafehouse2D();
    }

    /// <summary>
    /// PictureNames and PictureShadowNames are filled together, so the same index gives a picture
    /// and its shadow.
    /// </summary>
    private struct SafehouseSettings {
        public List<string> PictureNames;
        public List<string> PictureShadowNames;
        public elementState nearSmokeState;
        public elementState farSmokeState;
        public elementState manState;
        public elementState manShadowState;
    }

    private struct elementState {
        public float speed;
        public bool enable;
    }

    SafehouseSettings shSettings = new SafehouseSettings();

    /// <summary>
    /// Static, so it keeps its value across scene loads within a run; -1 means no picture has been
    /// chosen yet.
    /// </summary>
    private static int _panelStage = -1;

    /// <summary>
    /// The result comes from the clock, not a random generator. Example: Time.time 3.27 gives 32,
    /// and 32 % 5 is 2. A bound of zero or less returns 0.
    /// </summary>
    int GetRandomInt(int modBy)
    {
        if (modBy <= 0)
        {
            return 0;
        }

        return (int)(Time.time * 10.0f) % modBy;
    }

    /// <summary>
    /// An absent node gives a disabled state with speed 0. Speed is parsed only when enabled, with
    /// the invariant culture, as the config is written.
    /// </summary>
    elementState LoadSettingData(XmlNodeList Nodes)
    {
        elementState state;

        state = new elementState();
        state.enable = false;
        state.speed = 0.0f;

        if (Nodes.Count > 0)
        {
            // Only the first matching node is read. The enable text is lower-cased, so "True" also
            // counts as enabled.
            state.enable = XmlHelper.GetStringAttribute(Nodes[0], "enable").ToLower().Equals("true");
            if (state.enable)
            {
                state.speed = float.Parse(XmlHelper.GetStringAttribute(Nodes[0], "info"), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        return state;
    }

    void LoadSafehouseSettings()
    {
        XmlDocument map = Utils.LoadXMLConfigFromAssetBundleAsXML("Miscellaneous");
        XmlNode misc_node = map["miscellaneous"];
        XmlNode sh_node = misc_node["safeHouseScreenSettings"];

        XmlNodeList nodes = sh_node.SelectNodes("backPicture");//picture names

        shSettings.PictureNames = new List<string>();
        shSettings.PictureShadowNames = new List<string>();

        // A picture is added only when its enable attribute is "true". Its info and shadow names
        // are appended together so that the indexes stay aligned.
        foreach (XmlNode node in nodes)
        {
            bool enable = XmlHelper.GetStringAttribute(node, "enable").ToLower().Equals("true");

            if (enable)
            {
                shSettings.PictureNames.Add(XmlHelper.GetStringAttribute(node, "info"));
                shSettings.PictureShadowNames.Add(XmlHelper.GetStringAttribute(node, "shadow"));
            }
        }

        shSettings.nearSmokeState  = LoadSettingData(sh_node.SelectNodes("nearSmokeSpeed"));
        shSettings.farSmokeState   = LoadSettingData(sh_node.SelectNodes("farSmokeSpeed"));
        shSettings.manState        = LoadSettingData(sh_node.SelectNodes("manSpeed"));
        shSettings.manShadowState  = LoadSettingData(sh_node.SelectNodes("manShadowSpeed"));
    }

    void LoadSafehouse2D()
    {
        LoadSafehouseSettings();

        GameObject sh2d = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Safehouse/Safehouse2D.prefab");
        sh2d.transform.parent = this.transform;
        sh2d.transform.localPosition = Vector3.zero;
        _man2D = sh2d.transform.FindChild("PlanesPosition");
        _man2D.gameObject.SetActiveRecursively(shSettings.manState.enable);
        _defManPosition = _man2D.localPosition;
        _shadow = sh2d.transform.FindChild("PlanesShadowPosition");
        _smokeNear = sh2d.transform.FindChild("Particle System front");
        _smokeFar = sh2d.transform.FindChild("Particle System Back");

        // Default positions of the shadow and smoke are captured only in this branch; without
        // effects those objects are destroyed and their fields are never read.
        if (Singleton.Quality.GUIEffects)
        {
            _shadow.gameObject.SetActiveRecursively(shSettings.manShadowState.enable);
            _defShadowPosition = _shadow.localPosition;
            _smokeNear.gameObject.SetActiveRecursively(shSettings.nearSmokeState.enable);
            _defSmokeNearPosition = _smokeNear.localPosition;
            _smokeFar.gameObject.SetActiveRecursively(shSettings.farSmokeState.enable);
            _defSmokeFarPosition = _smokeFar.localPosition;
        }
        else
        {
            Destroy(_shadow.gameObject);
            Destroy(_smokeNear.gameObject);
            Destroy(_smokeFar.gameObject);
        }

        // The first choice is any index. After that, the index advances by 1 to count-1 steps, so
        // it differs from the last one when there are two or more pictures. Example: with 4
        // pictures, stage 2 and GetRandomInt(3) returning 1, the new stage is (2+1+1)%4 = 0. With
        // a single picture the stage stays 0.
        if (-1 == _panelStage)
        {
            _panelStage = GetRandomInt(shSettings.PictureNames.Count);
        }
        else
        {
            _panelStage = (_panelStage + GetRandomInt(shSettings.PictureNames.Count - 1) + 1) % shSettings.PictureNames.Count;
        }

        string texturePath = SAFEHOUSE_PICTSPATH + shSettings.PictureNames[_panelStage];
        Texture2D texture = AssetBundles.Load(texturePath) as Texture2D;

        GameObject plane = sh2d.transform.FindChild("PlanesPosition/SHPlane1").gameObject;
        Material material = plane.GetComponent<MeshRenderer>().material;
        material.mainTexture = texture;

        if (Singleton.Quality.GUIEffects)
        {
            // The shadow texture uses the same index as the chosen picture.
            texturePath = SAFEHOUSE_PICTSPATH + shSettings.PictureShadowNames[_panelStage];
            texture = AssetBundles.Load(texturePath) as Texture2D;

            var shadowPlane = sh2d.transform.FindChild("PlanesShadowPosition/SHPlaneShadow1").gameObject;
            Material shadowMaterial = shadowPlane.GetComponent<MeshRenderer>().material;
            shadowMaterial.mainTexture = texture;
        }
    }

    public void Update()
    {
        Update2D();
    }

    /// <summary>
    /// Each enabled layer keeps its y and z and is set to its default x plus the offset.
    /// </summary>
    private void Update2D()
    {
        AccelerometerValue = Vector3.zero;

        if (shSettings.manState.enable)
        {
            _man2D.localPosition = new Vector3(_defManPosition.x + AccelerometerValue.y * AccSpeed * shSettings.manState.speed, _man2D.localPosition.y, _man2D.localPosition.z);
        }
        if (Singleton.Quality.GUIEffects)
        {
            if (shSettings.nearSmokeState.enable)
            {
                _smokeNear.localPosition = new Vector3(_defSmokeNearPosition.x + AccelerometerValue.y * AccSpeed * shSettings.nearSmokeState.speed,
                                                        _smokeNear.localPosition.y, _smokeNear.localPosition.z);
            }
            if (shSettings.farSmokeState.enable)
            {
                _smokeFar.localPosition = new Vector3(_defSmokeFarPosition.x + AccelerometerValue.y * AccSpeed * shSettings.farSmokeState.speed, 
                                                       _smokeFar.localPosition.y, _smokeFar.localPosition.z);
            }
            if (shSettings.manShadowState.enable)
            {
                _shadow.localPosition = new Vector3(_defShadowPosition.x + AccelerometerValue.y * AccSpeed * shSettings.manShadowState.speed,
                                                     _shadow.localPosition.y, _shadow.localPosition.z);
            }
        }
    }
}
