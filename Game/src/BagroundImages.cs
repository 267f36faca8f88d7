/*
 * Cycles a background sprite and a caption on two separate timers. Start shows the first sprite
 * when ImageGroup is set. Each Update adds frame time to each timer; once a timer passes its
 * interval, its index advances, wraps to zero and the timer restarts.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BagroundImages : MonoBehaviour
{
    public List<Sprite> LoadingImages = new List<Sprite>();
    public List<string> texts = new List<string>();
    public float timeToChangeImage = 0.3f;
    public float timeToChangeText = 0.3f;
    public bool ImageGroup = false;
    public Image baground;
    public TMP_Text text;
    float _timer = 0;
    float _textTimer = 0;
    int index = 0;
    int textIndex = 0;

    void Start()
    {
        if (ImageGroup)
        {
            // When ImageGroup is true, LoadingImages must hold at least one sprite, or this index
            // is out of range.
            baground.sprite = LoadingImages[0];
        }
    }

    void Update()
    {
        if (ImageGroup)
        {
            _timer += Time.deltaTime;

            if (_timer >= timeToChangeImage)
            {
                index++;
                if (index >= LoadingImages.Count)
                    index = 0;
                baground.sprite = LoadingImages[index];
                // Reset to zero rather than reduced by the interval, so time past the threshold is
                // dropped.
                _timer = 0;
            }
        }

        _textTimer += Time.deltaTime;

        if (_textTimer >= timeToChangeText)
        {
            // The index is raised before the first text is shown, so with three texts the order is
            // texts[1], texts[2], texts[0], and so on.
            textIndex++;
            if (textIndex >= texts.Count)
                textIndex = 0;
            text.text = texts[textIndex];
            _textTimer = 0;
        }
    }
}
