using UnityEngine;
using UnityEngine.UI;
using UPersian.Components;
using UPersian.Utils;

/// <summary>
/// On Start, passes the attached Text component's string through UPersianUtils.RtlFix and writes it
/// back, if a Text exists.
/// </summary>
public class UpdateText : MonoBehaviour {

    Text textComponent;

    void Start () {
       if(gameObject.GetComponent<Text>() != null) {
            textComponent = gameObject.GetComponent <Text> ();
			// Any exception is swallowed, so the text keeps its unfixed value.
			try
			{
                FormatText ();
			}
			catch (System.Exception)
			{
				
			}
        }
	}

    public void FormatText () {
        textComponent.text = UPersianUtils.RtlFix(textComponent.text);
    }
}
