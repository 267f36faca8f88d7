/*
 * Hands the UI Graphic a copy of its material whose stencil test is NotEqual, so it draws outside
 * a mask.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class InvertedMaskable : MonoBehaviour, IMaterialModifier
{
    public Material GetModifiedMaterial(Material baseMat)
    {
        Material invertedMat = new Material(baseMat);
        invertedMat.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
        return invertedMat;
    }

}
