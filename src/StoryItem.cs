using UnityEngine;

public class StoryItem : MonoBehaviour
{
    // This is based on the whole item being able to be turned on/off
    protected bool isActive = false;
    
    public virtual void ResetItem(bool deactivate)
    {
        // Only deactivate here, since the page takes care of activating.
        if (deactivate == true)
        {
            isActive = false;
        }
    }
    
    public virtual void ActivateItem()
    {
        isActive = true;
    }
}
