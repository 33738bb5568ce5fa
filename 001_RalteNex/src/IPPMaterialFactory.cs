/// <summary>
/// Makes PPMaterials and takes back the one whose last holder released it.
/// </summary>
public interface IPPMaterialFactory
{
	void FreeMaterial(PPMaterial material);
}
