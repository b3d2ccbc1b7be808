/*
 * Doubly linked list nodes that each carry an index and an on-screen object; when a node's index
 * changes, it writes itself into the object's MyUIListItemBase so the object can find its node.
 */
using UnityEngine;

public class ListItemBase
{
    public ListItemBase Prev = null;
    public ListItemBase Next = null;

    public ListItemBase()
    {
        this.Prev = this.Next = null;
    }
}

public class MyUIListItem : ListItemBase 
{
    public int Index = -1;
    public GameObject Target = null;

    public MyUIListItem()
    {
        this.Index = -1;
        this.Target = null;
    }

    public void SetIndex( int index )
    {
        if( Index != index )
        {
            this.Index = index;

            if( this.Target != null )
            {
                // The target object must carry a MyUIListItemBase, and the back-reference is
                // rewritten only when the index differs.
                MyUIListItemBase item = this.Target.GetComponent<MyUIListItemBase>();
                item.ListItem = this;
            }
        }
    }
}

public class MyUIListItemBase : MonoBehaviour
{
    public MyUIListItem ListItem;
}
