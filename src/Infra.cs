/*
 * Infrastructure asset pairing an infra TYPE with its Bill; the constructor stamps compoType as
 * INFRA.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Infra", menuName = "CreateInfra")]
public class Infra : Component
{
		public enum TYPE {
        ELECTRICAL,         // 電気
        GAS,                // ガス
        WATER_SUPPLY, // 水道
        INTERNET, // インターネット
    };
    public TYPE type;
    public Bill bill;

    public Infra() {
        compoType = COMPONENT_TYPE.INFRA;
    }
}
