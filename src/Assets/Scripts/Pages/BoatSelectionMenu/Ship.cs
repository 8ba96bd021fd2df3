/*
 * Holds the state and look of one selectable ship in the boat selection strip. Init records its
 * letters set and whether it is assembled. The other methods change the texture, material or tint
 * to show it as locked, open for assembly or assembled. They also set flags that BoatSelectionPage
 * reads on click.
 */
using Assets.FenvilorLib.Unity3D.Application;
using UnityEngine;

namespace letters.Scripts.Pages.BoatSelectionMenu
{

	public class Ship : MonoBehaviour 
	{
        #region Публичные поля и свойства

	    public UITexture Texture;

	    public UITexture Lock;

        public Assets.FenvilorLib.Unity3D.Pages.UIButtonSimpleBase Button;

        public Animator Animator;

	    /// <summary>
	    /// Assembled comes from Init. Locked is set by AssembledLock and cleared by
	    /// OpenForAssemble. FullVersionLocked is set by FullVersionLock.
	    /// </summary>
	    public bool Assembled;

	    public bool Locked;

	    public bool FullVersionLocked;

	    public Set CurrentSet;

        #endregion

        public void Init(Set set, bool assembled)
	    {
	        CurrentSet = set;
	        Assembled = assembled;
	    }

        public void FullVersionLock()
        {
            FullVersionLocked = true;
            // The enum name builds the path, so DEF loads "Images/BoatSelectionMenu/DEF_lock".
            Texture.mainTexture = EntryPointBase.ResourcesLoader.Load<Texture>("Images/BoatSelectionMenu/" + CurrentSet + "_lock");
            Lock.gameObject.SetActive(true);
        }

	    public void AssembledLock()
	    {
	        Locked = true;
            Texture.mainTexture = EntryPointBase.ResourcesLoader.Load<Texture>("Images/BoatSelectionMenu/" + CurrentSet + "_lock");
	    }

        /// <summary>
        /// Shows the ship grey, using the app's white shader with colour 180,180,180.
        /// </summary>
        public void OpenForAssemble()
        {
            Locked = false;
            Texture.material = ((Application)EntryPointBase.Current).WhiteShader;
            Texture.color = new Color32(180, 180, 180, 255);
        }

	    /// <summary>
	    /// Clears the material and restores full white, showing the ship's normal texture.
	    /// </summary>
	    public void Assemble()
	    {
	        Texture.material = null;
	        Texture.color = new Color32(255, 255, 255, 255);
	    }

        public void SetPulseAnimation(bool enable)
        {
            Animator.SetBool("Pulse", enable);
        }

        /// <summary>
        /// The order matches the prefab index, because BoatSelectionPage casts the loop index to
        /// Set.
        /// </summary>
        public enum Set
	    {
	        ABC, DEF, GHIJ, KLMN, OPQR, STUV, WXYZ
	    }
	}
}
