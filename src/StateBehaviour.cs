/*
 * Base for raycastable behaviours, with empty overridable save, load, missing-state and post-load
 * hooks; UniqueID defaults to null.
 */
using UnityEngine;

public class StateBehaviour : RaycastMonoBehavior 
{
    public virtual string UniqueID { get { return null; } }

    public virtual void	Save(StateContext ctx)      { }
    public virtual void Load(StateContext ctx)      { }
    public virtual void StateContextNotFound()      { }
    public virtual void Postload()                  { }
}
