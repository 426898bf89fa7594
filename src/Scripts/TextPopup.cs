/*
 * Shows a text banner with its background and hides it after a real-time delay that ignores time
 * scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextPopup : MonoBehaviour
{
    public Image BackGround;
    public Text textComponent;
    public IEnumerator CloserCoroutine;

    public void Popup(string text, float LingerTime = 1f)
    {
        BackGround.enabled=textComponent.enabled=true;
        textComponent.text = text;
        // Stopping the pending closer lets a new message stay up for its full LingerTime instead
        // of being hidden by an older timer.
        if (CloserCoroutine != null) StopCoroutine(CloserCoroutine);
        CloserCoroutine = CloseAfter(LingerTime);
        StartCoroutine(CloserCoroutine);
    }

    public void Close()
    {
        BackGround.enabled = textComponent.enabled = false;
    }

    public IEnumerator CloseAfter(float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        Close();
    }
}
