/*
 * Exposes a short and a full name, an icon texture and a description.
 */
using UnityEngine;

public interface INamed
{
	string			ShortName	{ get; }
	string			FullName	{ get; }
	Texture2D		Icon		{ get; }
	string			Description	{ get; }
}
