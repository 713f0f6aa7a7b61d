/*
 * Keeps the sibling UILabel's text upper-case, also in edit mode, converting again whenever the
 * text differs from the last converted value.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
[ExecuteInEditMode()]
public class UIToUpperCase : UIBase
{
    UILabel label;
    string text;

    protected override void Awake()
    {
        base.Awake();

        this.label = GetComponent<UILabel>();
        UpdateLabel();
    }


    void Update()
    {
        if (this.text != this.label.text)
        {
            UpdateLabel();
        }
    }

    
    void UpdateLabel()
    {
        this.label.text = this.label.text.ToUpper();
        // Storing the converted text lets Update skip work until the label changes.
        this.text = this.label.text;
    }
}
