/*
 * Pulses the text's alpha between 0 and 1; at flashSpeed 2, one full fade out and back in takes
 * one second.
 */
using UnityEngine;
using TMPro;

public class FlashText : MonoBehaviour
{
    [SerializeField] private float flashSpeed = 2f;
    private TextMeshProUGUI tmp;

    void Awake()
    {
        tmp = GetComponent<TextMeshProUGUI>();
    }

    void Update()
    {
        Color color = tmp.color;
        color.a = Mathf.PingPong(Time.time * flashSpeed, 1f);
        tmp.color = color;
    }
}
