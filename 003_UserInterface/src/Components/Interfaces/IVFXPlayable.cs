/*
 * A contract for objects that play and release VFX through a VFXManager. PlayVFX takes position,
 * scale and rotation, which default to the origin, a scale of 100 and no rotation, and can also
 * take a manager argument. ReleaseVFX frees the effect.
 */
using Ixtarex.Engine.UI.VFX;

namespace UserInterface.Components.Interfaces
{
	public interface IVFXPlayable
	{
		VFXManager VfxManager { get; set; }

		void PlayVFX(string filename, float posX = 0f, float posY = 0f, float scale = 100f, float rotationX = 0f, float rotationY = 0f, VFXManager vfxManager = null);

		void ReleaseVFX();
	}
}
