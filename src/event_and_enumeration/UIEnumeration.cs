/*
 * Enumerations that page constructors pass to the TTUIPage base to set a page's type, mode and
 * collider.
 */
namespace TinyTeam.UI
{


    public enum UICollider
    {
        None,    
        Normal,  
        WithBg,   
        
    }

    public enum UIMode
    {
        DoNothing,
        HideOther,
        NeedBack,  
        NoNeedBack,          

    }

    public enum UIType
    {
        Normal,
        Fixed,
        PopUp,
        None,
        
    }

}
