/*
 * Base for one shop entry that holds an equipment item and its state. Setting either value calls
 * RefreshGUI so subclasses can redraw, and OnClick is left empty here for them to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemBase : MonoBehaviour
{
    Equipment _item;
    ShopItemState _state;
    public Text itemDescriptionText, itemTitleText;
    public Image iconImage;
    public GameObject button;

    public enum ShopItemState
    {
        HIDDEN = -1,
        OWNED,
        AVAILABLE,
        NO_MONEY,
        NO_REPUTATION
    }

    public Equipment Item
    {
        get { return _item; }
        set { _item = value; RefreshGUI(); }
    }

    public ShopItemState State
    {
        get { return _state; }
        set { _state = value; RefreshGUI(); }
    }

    public virtual void OnClick() {}

    public virtual void RefreshGUI() {}
}
