/*
 * Scales the fill's X by energy over MAX_ENERGY and prints the number; an energy of 5 gives half.
 */
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    public Transform fill;
    public TextMesh energyText;

    public void updateBar(int energy)
    {
        fill.localScale = new Vector3(energy / (float)EnergyManager.MAX_ENERGY, 1, 1);
        energyText.text = energy.ToString();
    }
}
