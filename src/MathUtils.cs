using System.Collections.Generic;
using UnityEngine;

public static class MathUtils
{
    // Linear, not clamped: values outside the from range map outside the to range.
    public static float Map(float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
    }

    // Never negative, so stepping back from 0 wraps to n - 1.
    public static int Mod(int a, int n)
    {
        return (a % n + n) % n;
    }

    public static void Shuffle<T>(IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    public static string GetStringNumber(int number)
    {
        return number.ToString();
    }

    // Euler angles come as 0..360; they are taken as -180..180 before clamping.
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle > 180f)
        {
            angle -= 360f;
        }
        return Mathf.Clamp(angle, min, max);
    }
}
