/*
 * Rewrites numeric parts of a sprite name to a given index.
 */
using System.Text.RegularExpressions;

internal static class UISpriteEx
{
    static readonly Regex regex = new Regex(@"(.*?)([\d]+)");

    public static void ChangeSuffix(this UISprite sprite, int index)
    {
        // Each digit run is replaced by index, zero-padded to that run's width ("icon_03", 7 →
        // "icon_07"); longer indexes aren't truncated.
        sprite.spriteName = regex.Replace(sprite.spriteName, match =>
        {
            var suffix = match.Groups[1].Value;
            var length = match.Groups[2].Value.Length;
            var indexStr = index.ToString(string.Format("D{0}", length));
            return string.Format("{0}{1}", suffix, indexStr);
        });
    }
}
