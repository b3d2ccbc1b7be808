/*
 * Pairs a texture and its low-resolution counterpart with a name and cost; Clone copies the fields
 * and shares both texture references.
 */
using UnityEngine;

[System.Serializable]
public class BaseTexture
{
	public string		_Name;
	public Texture		_Texture	= null;
    public Texture		_TextureLow	= null;
	public int			_Cost		= 0;
    
	public BaseTexture(){}

	public BaseTexture Clone()
	{
		return new BaseTexture()
		{
			_Name = this._Name,
			_Texture = this._Texture,
            _TextureLow = this._TextureLow,
			_Cost = this._Cost,
		};
	}
}
