/*
 * Tests that XMLConfigurator, when its object becomes active, sets component values from a node in
 * an XML file under Resources. WithResources writes the XML under a temporary Assets folder,
 * points Application.dataPath there, switches the current culture to German, runs the test body,
 * checks that nothing was logged as ERROR, and then restores both settings. SceneObject adds the
 * components while the object is inactive and switches it on only after the path is set.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>XMLConfigurator sets an object's components from a Resources XML node (XMLCache).</summary>
public class XMLConfiguratorTests : GameTest
{
    /// <summary>
    /// Attributes are named Component.member. The first test still expects HP 150.5 and no ERROR
    /// line despite the boss node's extra HP and Unit.HP.x attributes.
    /// </summary>
    private const string Units = "<units><unit id=\"boss\" Unit.HP=\"150.5\" Rigidbody.mass=\"2.5\" HP=\"1\" Unit.HP.x=\"1\">"
        + "<Unit.ChestOffset><x>0</x><y>2</y><z>0.5</z></Unit.ChestOffset></unit>"
        + "<unit id=\"child\" Unit.Speed=\"4\"><Unit.Speed>6</Unit.Speed></unit></units>";

    /// <summary>A scene object as the engine loads it: serialized fields first, then Awake on activation.</summary>
    private static GameObject SceneObject(string path, int units = 1)
    {
        GameObject go = new GameObject("Enemy");
        // Keeping the object inactive holds off Awake until every component and the path are in
        // place.
        go.active = false;
        for (int i = 0; i < units; i++)
        {
            go.AddComponent<Unit>();
        }
        go.AddComponent<Rigidbody>();
        go.AddComponent<XMLConfigurator>().XMLConfigPath = path;
        go.active = true;
        return go;
    }

    private static void WithResources(string file, System.Action run)
    {
        string data = Application.dataPath;
        string temp = Path.Combine(Application.temporaryCachePath, "Assets");
        Directory.CreateDirectory(Path.Combine(temp, "Resources", "Config"));
        File.WriteAllText(Path.Combine(temp, "Resources", "Config", file), Units);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // In German, "150.5" does not read as 150.5, so the expected values show that parsing
        // ignores the culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Application.dataPath = temp;
        try
        {
            run();
            // The check sits inside the try, so settings are restored even when it fails.
            Assert.DoesNotContain(Engine.Log, line => line.StartsWith("ERROR"));
        }
        finally
        {
            Application.dataPath = data;
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void AwakeSetsFieldsAndPropertiesFromAttributesInvariantlyThenFieldsFromChildNodes()
    {
        WithResources("Units.xml", () =>
        {
            GameObject go = SceneObject("Config/Units.xml/units/unit[@id='boss']");
            Assert.Equal(150.5f, go.GetComponent<Unit>().HP);
            Assert.Equal(2.5f, go.GetComponent<Rigidbody>().mass);
            Assert.Equal(new Vector3(0f, 2f, 0.5f), go.GetComponent<Unit>().ChestOffset);
        });
    }

    [Fact]
    public void OnlyAPathWithOneXmlPartAndASingleComponentAreUsedAndAChildNodeWinsOverItsAttribute()
    {
        WithResources("Units2.xml", () =>
        {
            // A path with no .xml part, two .xml parts or a missing file each leave HP at 100
            // rather than 150.5.
            Assert.Equal(100f, SceneObject("Config/Units2/units/unit").GetComponent<Unit>().HP);
            Assert.Equal(100f, SceneObject("Config/Units2.xml/units.xml/unit").GetComponent<Unit>().HP);
            Assert.Equal(100f, SceneObject("Config/Missing.xml/units/unit").GetComponent<Unit>().HP);
            // With two Unit components on the object, the node is not applied either.
            Assert.Equal(100f, SceneObject("Config/Units2.xml/units/unit[@id='boss']", 2).GetComponent<Unit>().HP);
            // The child node's 6 overrides the attribute's 4.
            Assert.Equal(6f, SceneObject("Config/Units2.xml/units/unit[@id='child']").GetComponent<Unit>().Speed);
        });
    }
}
