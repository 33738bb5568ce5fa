using ObjectPool;
using UnityEngine;

/// <summary>
/// A material showing one image, shared by reference count: the last release frees its texture
/// and hands it back to its factory.
/// </summary>
public class PPMaterial : IPooledObject
{
	readonly IPPMaterialFactory _factory;
	readonly string _image;
	int _references;

	public PPMaterial(IPPMaterialFactory factory, Shader shader, string image, PPTextureStorage storage)
	{
		_factory = factory;
		_image = image;
		material = new Material(shader);
		PPTextureManager.current.RequestTexture(image, storage, material);
	}

	public Material material { get; private set; }

	object IPooledObject.Retain()
	{
		_references++;
		return this;
	}

	void IPooledObject.Release()
	{
		if (--_references > 0)
			return;
		PPTextureManager.current.ReleaseTexture(_image);
		Object.Destroy(material);
		_factory.FreeMaterial(this);
	}
}
