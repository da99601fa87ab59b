/*
 * Defines shared WPF resource keys for icons and related resources. Each ComponentResourceKey
 * pairs the IconKeys type with an integer ID, and WPF treats two such keys as equal when both
 * parts match. Every ID here must therefore be distinct, and a resource is found only if it is
 * defined under the same type and ID.
 */
namespace AdventureTools.Core.ViewModel
{
    public class IconKeys
    {
        public IconKeys()
        {
        }

        /// <summary>
        /// Main list and view icons take the small IDs 0 through 8.
        /// </summary>
        public static System.Windows.ResourceKey InfoViewIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 0);
        public static System.Windows.ResourceKey MonsterListIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 1);
        public static System.Windows.ResourceKey PowerListIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 2);
        public static System.Windows.ResourceKey HoldingPenIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 3);
        public static System.Windows.ResourceKey OptionsCommandIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 4);

        public static System.Windows.ResourceKey CopyToHoldingPenCommandIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 5);
        public static System.Windows.ResourceKey TrapListIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 6);
        public static System.Windows.ResourceKey EncounterListIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 7);
        public static System.Windows.ResourceKey RefListIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 8);


        /// <summary>
        /// Text keys start at 1 &lt;&lt; 12 = 4096, so BodyText is 4096, DirectionsText is 4097 and
        /// ReadAloudText is 4098. The low bits act as an index within the group.
        /// </summary>
        public static System.Windows.ResourceKey BodyTextIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 1 << 12);
        public static System.Windows.ResourceKey DirectionsTextIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 1 << 12 | 1);
        public static System.Windows.ResourceKey ReadAloudTextIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 1 << 12 | 2);


        /// <summary>
        /// Formatting keys continue the same group at 4099 to 4101.
        /// </summary>
        public static System.Windows.ResourceKey BoldTextIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 1 << 12 | 3);
        public static System.Windows.ResourceKey ItalicTextIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 1 << 12 | 4);
        public static System.Windows.ResourceKey ParagraphTextIconKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 1 << 12 | 5);

        /// <summary>
        /// Selection keys start at 1 &lt;&lt; 13 = 8192, so they cannot collide with the 4096 group
        /// while indexes stay below 4096.
        /// </summary>
        public static System.Windows.ResourceKey MonsterSelectionKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 1 << 13);
        public static System.Windows.ResourceKey TrapSelectionKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 1 << 13 | 1);
        public static System.Windows.ResourceKey TemplateSelectionKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 1 << 13 | 2);

        /// <summary>
        /// Add keys use 3 &lt;&lt; 12 = 12288, which sets both group bits, and they run from 12288
        /// to 12291.
        /// </summary>
        public static System.Windows.ResourceKey AddMonsterKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 3 << 12);
        public static System.Windows.ResourceKey AddTrapKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 3 << 12 | 1);
        public static System.Windows.ResourceKey AddTextKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 3 << 12 | 2);
        public static System.Windows.ResourceKey AddImageKey = new System.Windows.ComponentResourceKey(typeof(IconKeys), 3 << 12 | 3);

    }


}
