using UnityEngine;
using System;

/// <summary>
/// Cloud blocks the map until it is cleared; clearing is saved through its collider state.
/// </summary>
public class Cloud : StateBehaviour
{

    // Use this for initialization
    protected void Start()
    {
        renderer.enabled = true;
        collider2D.enabled = true;
    }

    
    public void killCloud()
    {
        // The collider is turned off at once so it cannot be clicked again; the object is
        // destroyed after the 2 second fade.
        iTween.FadeTo(gameObject, 0, 2);
        collider2D.enabled = false;
        Invoke("DestroyCloud", 2f);
    }

    private void DestroyCloud()
    {
        Destroy(this.gameObject);
    }


    public override string UniqueID { get { return string.Format("{0}_{1}_{2}", name, transform.position.x, transform.position.y); } }

    /* save and load the destroy status of the cloud */
    public override void Save(StateContext ctx)
    {
        // A cloud with its collider off counts as dead even during the fade.
        ctx["dead"] = !collider2D.enabled;
        base.Save(ctx);
    }

    public override void Load(StateContext ctx)
    {
        if (Convert.ToBoolean(ctx["dead"]))
            DestroyCloud();
        base.Load(ctx);
    }

    /* when no status was found and not set (new state) */
    public override void StateContextNotFound()
    {
        base.StateContextNotFound();
        // With no saved state for this cloud, it is removed.
        DestroyCloud();
    }

}
