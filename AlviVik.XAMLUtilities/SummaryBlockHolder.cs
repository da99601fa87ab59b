using System.Linq;
using System.Windows.Documents;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Holds a summary's blocks in one Section whose DataContext is the summary, so bindings inside
    /// the blocks, drags and list mappings find the summary from its section.
    /// </summary>
    public class SummaryBlockHolder
    {
        public SummaryBlockHolder(ICreateSummary summary, SummaryOptions options)
        {
            Summary = summary;
            Options = options;
        }

        public ICreateSummary Summary { get; private set; }

        public SummaryOptions Options { get; private set; }

        public Section GetSummarySection()
        {
            var section = new Section { DataContext = Summary };
            if (Summary is IInitializeTextHost host)
                section = host.InitializeHost(section, Options) ?? section;
            var blocks = Summary.CreateSummary(Options);
            if (blocks != null)
                section.Blocks.AddRange(blocks.Where(b => b != null).ToList());
            return section;
        }
    }
}
