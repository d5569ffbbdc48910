// Stand-in for the minimap asset: only the members the game calls. Items are kept as data (target or
// position, icon, colour, size, circle) for the host to show.
using System.Collections.Generic;
using UnityEngine;

public enum ItemEffect { None, Pulsing }

public class bl_MiniMap : MonoBehaviour
{
    public int MiniMapID;

    public GameObject Target { get; private set; }

    public List<bl_MiniMapItem> Items { get; } = new List<bl_MiniMapItem>();

    public void SetTarget(GameObject target)
    {
        Target = target;
    }

    public bl_MiniMapItem CreateNewItem(bl_MMItemInfo info)
    {
        bl_MiniMapItem item = new bl_MiniMapItem(this, info);
        Items.Add(item);
        return item;
    }
}

public class bl_MiniMapItem
{
    public Transform Target;
    public Sprite Icon;
    public Color Color;
    public float Size;
    public ItemEffect Effect;
    public float OffScreenSize;
    public float CircleRadius;
    public Color CircleColor;

    private readonly bl_MiniMap map;
    private Vector3 position;

    internal bl_MiniMapItem(bl_MiniMap map, bl_MMItemInfo info)
    {
        this.map = map;
        Target = info.Target;
        position = info.Position;
        Icon = info.Sprite;
        Color = info.Color;
        Size = info.Size;
        Effect = info.Effect;
    }

    // Follows the target while it lives, then stays at its last place.
    public Vector3 Position
    {
        get
        {
            if (Target != null)
                position = Target.position;
            return position;
        }
    }

    public void SetCircleArea(float radius, Color color)
    {
        CircleRadius = radius;
        CircleColor = color;
    }

    public void SetIcon(Sprite icon)
    {
        Icon = icon;
    }

    public void DestroyItem(bool immediate)
    {
        map.Items.Remove(this);
    }
}

public class bl_MMItemInfo
{
    public float Size;
    public Color Color;
    public Sprite Sprite;
    public ItemEffect Effect;

    internal Transform Target;
    internal Vector3 Position;

    public bl_MMItemInfo(Transform target)
    {
        Target = target;
        Position = target.position;
    }

    public bl_MMItemInfo(Vector3 position)
    {
        Position = position;
    }
}

public static class bl_MiniMapUtils
{
    public static bl_MiniMap GetMiniMap(int id)
    {
        foreach (bl_MiniMap map in Object.FindObjectsOfType<bl_MiniMap>())
        {
            if (map.MiniMapID == id)
                return map;
        }

        return null;
    }
}
