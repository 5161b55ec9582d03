/*
 * Asset holding material and color sets for two chest variants; FindByChestType returns the green
 * set for GREEN and the purple set for PURPLE or any other type.
 */
using UnityEngine;

[System.Serializable]
public class ChestVariant 
{
	public ChestType chestType;

	public Material outerMaterial;
	public Material innerMaterial;
	public Material gemMaterial;
	public Material detailsMaterial;

	public Color someColor;
}


[CreateAssetMenu(fileName = "New Chest Library", menuName = "Custom/Chest Library")]
public class ChestLibrary : ScriptableObject 
{ 
	public ChestVariant purple;
	public ChestVariant green;

	public ChestVariant FindByChestType (ChestType type)
	{		
		switch (type) {		
		case ChestType.GREEN: {				
				return green;			
			}
		case ChestType.PURPLE: {				
				return purple;			
			}
		default: {
				return purple;
			}
		}
	}
}
