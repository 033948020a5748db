using UnityEngine;

/// <summary>
/// Hides or shows every renderer under this object, including inactive children, to hide a car
/// model without disabling it.
/// </summary>
public class RecursiveHide : MonoBehaviour {

    [ContextMenu("Hide")]
    public void Hide()
    {
        Renderer[] stuff = GetRenderers();
        foreach (Renderer renderer in stuff)
        {
            renderer.enabled = false;
        }
    }

    [ContextMenu("Show")]
    public void Show()
    {
        Renderer[] stuff = GetRenderers();
        foreach (Renderer renderer in stuff)
        {
            renderer.enabled = true;
        }
    }

    private Renderer[] GetRenderers()
    {
        // The true argument includes inactive children so Show restores them too.
        Component[] stuff = GetComponentsInChildren(typeof (Renderer),true);
        return(System.Array.ConvertAll<Component,Renderer> (  stuff  ,   (c => (Renderer)c) ));
    }
	
}
