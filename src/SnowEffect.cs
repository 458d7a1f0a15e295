/*
 * Starts or stops both snowflake particle systems together, so callers toggle the snow with one
 * boolean.
 */
using UnityEngine;

public class SnowEffect : MonoBehaviour
{
    public ParticleSystem Snowflake1;
    public ParticleSystem Snowflake2;

    public void SetEmit(bool isEmit)
    {
        if (isEmit == true)
        {
            Snowflake1.Play();
            Snowflake2.Play();
        }
        else
        {
            Snowflake1.Stop();
            Snowflake2.Stop();
        }
    }
}
