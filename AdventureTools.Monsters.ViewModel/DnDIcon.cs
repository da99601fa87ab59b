/*
 * Holds a single drawable icon for the DnD4Attack font. IconIdentifier names an attack type such
 * as "Ranged" or "Ranged (basic)", and Text is the glyph that GetIconText looks up for it in the
 * static map. GetAttackTypeIdentifier builds these identifiers from a power's basic flag and type,
 * so a basic Melee power becomes "Melee (basic)" and draws as "m". UpdateText sets Text from the
 * current identifier. Identifiers outside the map, such as the Separator instance's, give a null
 * Text.
 */
#region Using Directives

using AdventureTools.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using AlviVik.XAMLUtilities;

#endregion

namespace AdventureTools.Monsters.ViewModel;

/// <summary>
/// Respnsible for holding a drawable D&D Icon
/// </summary>
public class DnDIcon : NotifyPropertyChangedBase
{
    /// <summary>
    /// Basic variants map to lowercase glyphs and the others to uppercase. Every Close form shares
    /// "C" or "c".
    /// </summary>
    private static Dictionary<string, string> map = new Dictionary<string, string>{
            { "Melee (basic)", "m" },
            { "Melee", "M" },
            { "Ranged (basic)", "r" },
            { "Ranged", "R" },
            { "Close Burst", "C" },
            { "Close Burst (basic)", "c" },
            { "Close Blast", "C" },
            { "Close Blast (basic)", "c" },
            { "Close", "C" },
            { "Close (basic)", "c" },
            { "Area", "A" },
            { "Area (basic)", "a" },
            { "Aura", "O" },
        };

    public static readonly FontFamily DnDAttackFontFamily = new FontFamily(new Uri("pack://application:,,,/"),
       "./#DnD4Attack");

    private string? iconIdentifier;

    private string? text;

    public static DnDIcon Separator = new DnDIcon()
    {
        IconIdentifier = "Separator"
    };

    public static string GetAttackTypeIdentifier(MonsterPower power) =>
        GetAttackTypeIdentifier(power.IsBasic, power.Type);

    public static string GetAttackTypeIdentifier(bool basic, string type) =>
        basic ? $"{type} (basic)" : type;

    /// <summary>
    /// Returns null for any identifier that is not in the map, null included.
    /// </summary>
    public static string? GetIconText(string iconIdentifier)
    {
        string? ret = null;
        // Dictionary.TryGetValue throws on a null key, so null has to be screened out before the
        // lookup.
        if (iconIdentifier != null)
            map.TryGetValue(iconIdentifier, out ret);
        return ret;
    }

    /// <summary>
    /// Gets or sets the value of icon identifier
    /// </summary>
    [DependentProperty(nameof(Text))]
    public string? IconIdentifier
    {
        get => iconIdentifier;
        set => this.UpdatePropertyValue(ref iconIdentifier, value);
    }

    /// <summary>
    /// Gets or sets the value of text
    /// </summary>
    [CallUpdateMethod]
    public string? Text
    {
        get => text;
        set => this.UpdatePropertyValue(ref text, value);
    }

    protected void UpdateText()
    {
        Text = GetIconText(IconIdentifier);
    }

    public DnDIcon()
    {
    }
}
