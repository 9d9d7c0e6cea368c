/*
 * Carries a string value and a Font together as one argument object; both are set only in the
 * constructor and are read-only outside it.
 */
using UnityEngine;

public class ActionEventCellMatchArgs {

    private string mValue;
    private Font mFont;

    public ActionEventCellMatchArgs(string value, Font font) {
        this.Value = value;
        this.Font = font;
    }

	public string Value {
		get { return this.mValue; }
        private set { this.mValue = value; }
	}
    
	public Font Font {
		get { return this.mFont; }
        private set { this.mFont = value; }
	}
}
