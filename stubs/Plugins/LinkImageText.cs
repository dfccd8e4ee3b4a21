// Stand-in for LinkImageText, a third-party UGUI Text subclass that draws <quad> inline images and hyperlinks.
// Nothing is drawn here, so it is a plain Text: the game only sets text and raycastTarget.
using UnityEngine.UI;

public class LinkImageText : Text
{
}
