/*
 * Eases each light toward a hue spaced hueStep from the previous one around a shared base hue. It
 * also turns its own transform about y toward a count of quarter turns. Callers change the targets
 * and Update moves toward them each frame.
 */
using UnityEngine;

public class LightChanger : MonoBehaviour
{
    [SerializeField]
    Light[] lights;
    [SerializeField]
    float hueStep = 0.08f;
    [SerializeField]
    float saturation = 0.6f;
    [SerializeField]
    float brightness = 1f;
    [SerializeField]
    float changeSpeed = 3f;

    public float hue;

    int rotation;
    float angle;

    public void AddHue(float delta)
    {
        // Mathf.Repeat wraps the hue into 0..1: 0.95 + 0.1 gives 0.05.
        hue = Mathf.Repeat(hue + delta, 1f);
    }

    public void ResetHue()
    {
        hue = 0f;
    }

    public Color GetLightColor(int index)
    {
        // For example, hue 0.9 with index 2 and step 0.08 gives 1.06, which wraps to 0.06.
        return Color.HSVToRGB(Mathf.Repeat(hue + index * hueStep, 1f), saturation, brightness);
    }

    public void NextRotation()
    {
        rotation++;
    }

    public void ResetRotation()
    {
        rotation = 0;
    }

    public void SetRotation(int count)
    {
        rotation = count;
    }

    private void Update()
    {
        // At 60 fps with changeSpeed 3, each frame closes 5% of the remaining gap; a long frame
        // clamps at 1 and snaps.
        float progress = Mathf.Clamp01(Time.deltaTime * changeSpeed);

        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].color = Color.Lerp(lights[i].color, GetLightColor(i), progress);
        }

        // Lerps a plain float, not an angle, so rotation 4 sweeps all the way to 360 rather than
        // staying at 0.
        angle = Mathf.Lerp(angle, rotation * 90f, progress);
        Vector3 euler = transform.localEulerAngles;
        euler.y = angle;
        transform.localEulerAngles = euler;
    }
}
