/*
 * Each frame, sets the colour of the UIWidget found on this GameObject at Start to color, and does
 * nothing if there was none.
 */
using UnityEngine;

public class WidgetColorChange : INSMonoBehaviour
{
    private UIWidget widget;
    public Color color = Color.white;
    
    void Start()
    {
        widget = this.gameObject.GetComponent< UIWidget >();
    }

    void Update()
    {
        if( widget != null )
        {
            widget.color = color;
        }
    }
}
