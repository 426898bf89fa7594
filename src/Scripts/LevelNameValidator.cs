/*
 * Limits what can be typed into level-name fields. Start attaches the filter to each field's
 * onValidateInput. A character that isn't a letter, a digit or one of a few punctuation marks is
 * replaced by '\0', which the field drops.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelNameValidator : MonoBehaviour
{
	public InputField[] NameFields;
    // Start is called before the first frame update
    public void Start() 
    {
        foreach (InputField InField in NameFields)
        {
			InField.onValidateInput += delegate (string text, int charPos, char addedChar) { return NameValidateChar(addedChar); };
		}
    }

    public static char NameValidateChar(string text, int charPos, char addedChar) 
    {
		return NameValidateChar(addedChar);
    }

    public static char NameValidateChar(char addedChar)
    {
		// The allowed extras include the space and the apostrophe.
		char[] allowed = "!.,-_ \'".ToCharArray();
		if (!char.IsLetter(addedChar) && !char.IsNumber(addedChar) && System.Array.IndexOf(allowed, addedChar) == -1)
			return '\0';
		return addedChar;
	}
}
