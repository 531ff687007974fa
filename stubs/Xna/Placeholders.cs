// Stand-in for three namespaces of Microsoft XNA Game Studio 3.1 that the game imports but takes no
// type from: networking (.Net), media playback (.Media) and the content pipeline (.Content.Pipeline).
// Each holds one empty type so that the namespace exists; nothing of them is implemented.

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Placeholder: networking is not part of the stand-in.
    /// </summary>
    public static class NetNamespacePlaceholder
    {
    }
}

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// Placeholder: media playback is not part of the stand-in.
    /// </summary>
    public static class MediaNamespacePlaceholder
    {
    }
}

namespace Microsoft.Xna.Framework.Content.Pipeline
{
    /// <summary>
    /// Placeholder: the content pipeline is not part of the stand-in.
    /// </summary>
    public static class PipelineNamespacePlaceholder
    {
    }
}
