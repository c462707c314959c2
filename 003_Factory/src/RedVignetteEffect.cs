/*
 * Flashes a UI image in the vignette color. The image starts transparent and fades up to the
 * color's alpha over half of blinkDuration. It then holds for another half and fades back out over
 * a third half. A full blink therefore lasts about 1.5 × blinkDuration. TriggerVignetteBlink
 * restarts a running blink from alpha 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RedVignetteEffect : MonoBehaviour
{
    [Header("Vignette Settings")]
    public Image vignetteImage; // L'image UI pour l'effet
    public Color vignetteColor = new Color(1f, 0f, 0f, 0.5f); // Couleur rouge avec opacité
    public float blinkDuration = 0.5f; // Durée du clignotement

    private Coroutine blinkCoroutine;

    void Start()
    {
        if (vignetteImage != null)
        {
            vignetteImage.color = new Color(vignetteColor.r, vignetteColor.g, vignetteColor.b, 0f);
        }
    }

    public void TriggerVignetteBlink()
    {
        // Stopping the running blink first keeps two coroutines from writing the image color at
        // once.
        if (blinkCoroutine != null)
        {
            StopCoroutine(blinkCoroutine);
        }
        blinkCoroutine = StartCoroutine(BlinkVignette());
    }

    private IEnumerator BlinkVignette()
    {
        // With the default 0.5, each phase lasts 0.25 s, about 0.75 s for the whole blink.
        float halfDuration = blinkDuration / 2f;

        // Fade in
        float elapsedTime = 0f;
        while (elapsedTime < halfDuration)
        {
            float alpha = Mathf.Lerp(0f, vignetteColor.a, elapsedTime / halfDuration);
            if (vignetteImage != null)
            {
                vignetteImage.color = new Color(vignetteColor.r, vignetteColor.g, vignetteColor.b, alpha);
            }
            // Yielding before adding deltaTime makes the first frame alpha 0 and ends the loop
            // just short of full alpha, which the explicit color set below completes.
            yield return null;
            elapsedTime += Time.deltaTime;
        }

        // Attendre un court moment
        if (vignetteImage != null)
        {
            vignetteImage.color = vignetteColor; // Assurez l'opacité maximale
        }

        yield return new WaitForSeconds(halfDuration);

        // Fade out
        elapsedTime = 0f;
        while (elapsedTime < halfDuration)
        {
            float alpha = Mathf.Lerp(vignetteColor.a, 0f, elapsedTime / halfDuration);
            if (vignetteImage != null)
            {
                vignetteImage.color = new Color(vignetteColor.r, vignetteColor.g, vignetteColor.b, alpha);
            }
            yield return null;
            elapsedTime += Time.deltaTime;
        }

        if (vignetteImage != null)
        {
            vignetteImage.color = new Color(vignetteColor.r, vignetteColor.g, vignetteColor.b, 0f); // Assurez l'opacité minimale
        }

        // Cleared so a later trigger does not try to stop a coroutine that has already finished.
        blinkCoroutine = null; // Réinitialiser la coroutine
    }
}
