/*
 * Names three banner modes: show, keep and hide.
 */
namespace RalbeVex.Public
{
    public enum ADBannerMode
    {
        show,
        keep,
        hide
    }
}
