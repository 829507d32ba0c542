/*
 * Moves a tk2dUIScrollableArea forward at upSpeed per second whenever it is not pressed, and wraps
 * it back to the start once Value reaches 1.
 */
using UnityEngine;

[RequireComponent (typeof (tk2dUIScrollableArea))]
public class AutoScroll : MonoBehaviour {

    tk2dUIScrollableArea scroll;
    tk2dUIItem uiitem;
    bool pressed;
    public float upSpeed = 0.1f;
    public float offsetPercentToReset = 0.1f;

    private void OnEnable() {
        // Do runs 0.1 s later, after Start has cached scroll.
        Invoke("Do", 0.1f);
    }

    private void Start() {
        scroll = GetComponent<tk2dUIScrollableArea>();
        // A tk2dUIItem is needed on the same object, though the attribute requires only the
        // scrollable area.
        uiitem = GetComponent<tk2dUIItem>();
        uiitem.OnDown += Click;
        uiitem.OnUp += UnClick;
    }

    void Click() {
        pressed = true;
    }

    void UnClick() {
        pressed = false;
    }

    // Update is called once per frame
    void Update() {
        if (pressed == false) {
            scroll.Value += upSpeed * Time.deltaTime;
            if (scroll.Value >= 1f) {
                scroll.Value = 0f;
            }
        }
    }

   void Do() {
       scroll.Value = 0f;
       // The content length is padded by offsetPercentToReset: a measured length of 200 with 0.1
       // gives 220.
       scroll.ContentLength = scroll.MeasureContentLength() + scroll.MeasureContentLength() * offsetPercentToReset;
   }
}
