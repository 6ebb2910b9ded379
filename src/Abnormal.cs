/*
 * Describes an abnormal condition asset with a kind, a duration and parameter controls, tagged
 * ABNORMALITY on construction.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Abnormal", menuName = "CreateAbnormal")]
public class Abnormal : Component
{
    public enum TYPE
    {
        NONE,
        STOMACHACHE
    }

    public TYPE type;
    public int duration;
    public ParameterControl[] parameterControls;

    public Abnormal()
    {
        compoType = COMPONENT_TYPE.ABNORMALITY;
    }
}
