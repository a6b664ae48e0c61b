/*
 * Base class for popups: the hooks do nothing by default and selfDestroy only destroys the object,
 * so subclasses override it to also clear their own singleton.
 */
using UnityEngine;

public class MenuBase : MonoBehaviour {
    public virtual void onAppearCompleted(){}
    public virtual void initListeners(){}
    public virtual void removeListeners(){}
    public virtual void selfDestroy()
    {
       Destroy(gameObject);
    }
}
