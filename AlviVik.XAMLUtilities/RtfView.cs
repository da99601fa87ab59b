/*
 * Supplies RTF text for display, either from a string resource or from a file, and exposes it as a
 * UTF-8 stream. Each subclass reads its source afresh on every Rtf access. Its source properties
 * carry DependentProperty("Rtf"), which ties Rtf to them.
 */
using System;
using System.IO;
using System.Text;
using System.Resources;

namespace AlviVik.XAMLUtilities
{
    public abstract class RtfView : BaseOwnedObject
    {
        public abstract string Rtf { get; }

        /// <summary>
        /// Creates a new MemoryStream over the trimmed text on every read. A null Rtf throws here;
        /// ResourceRtfView returns null when either of its source properties is unset.
        /// </summary>
        public Stream Stream { get { return new MemoryStream(Encoding.UTF8.GetBytes(Rtf.Trim())); } }
    }

    public class ResourceRtfView : RtfView
    {
        private ResourceManager resourceManager;
        [DependentProperty("Rtf")]
        public ResourceManager ResourceManager
        {
            get { return resourceManager; }
            set { UpdatePropertyValue("ResourceManager", ref resourceManager, value); }
        }

        private string resourceName;
        [DependentProperty("Rtf")]
        public string ResourceName
        {
            get { return resourceName; }
            set { UpdatePropertyValue("ResourceName", ref resourceName, value); }
        }

        public override string Rtf
        {
            get
            {
                if (ResourceManager != null && ResourceName != null)
                    return ResourceManager.GetString(ResourceName);
                return null;
            }
        }
    }

    public class FileRtfView : RtfView
    {
        private string fileName;
        [DependentProperty("Rtf")]
        public string FileName
        {
            get { return fileName; }
            set { UpdatePropertyValue("FileName", ref fileName, value); }
        }

        public override string Rtf
        {
            // Reads the whole file on each access; File.ReadAllText throws for a null name or a
            // missing file.
            get { return File.ReadAllText(FileName); }
        }
    }
}
