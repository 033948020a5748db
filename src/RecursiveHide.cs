/*
 * Turns off or on every renderer on this object and its children from the component's context
 * menu; inactive children are included because GetComponentsInChildren is called with
 * includeInactive set to true.
 */
using UnityEngine;

public class RecursiveHide : MonoBehaviour {

    [ContextMenu("Hide")]
    public void Hide()
    {
        Renderer[] renderers = GetRenderers();
        foreach (Renderer renderer in renderers)
        {
            renderer.enabled = false;
        }
    }

    [ContextMenu("Show")]
    public void Show()
    {
        Renderer[] renderers = GetRenderers();
        foreach (Renderer renderer in renderers)
        {
            renderer.enabled = true;
        }
    }

    private Renderer[] GetRenderers()
    {
        Component[] components = GetComponentsInChildren(typeof (Renderer),true);
        return(System.Array.ConvertAll<Component,Renderer> (  components  ,   (c => (Renderer)c) ));
    }
	
}
