/*
 * Shows either the ship rack panel or the submarine rack panel, depending on the current letters
 * set, and fills that rack's textures from numbered resource paths when enabled. OnDisable unloads
 * the textures of both lists and hides every panel, so each enable starts with all panels hidden.
 */
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Application;
using UnityEngine;

namespace letters.Scripts.Pages.Rewards
{
    public class ShipRack : MonoBehaviour
    {
        const string ShipRackPath = "Images/Rewards/part_1_";
        const string SubmarineRackPath = "Images/Rewards/submarine_rack_";
        public List<GameObject> RackPanels;
        public List<UITexture> ShipRackTextures;
        public List<UITexture> SubmarineRackTextures;

        void OnEnable()
        {
            // Letters set 1 selects the submarine rack; every other value selects the ship rack.
            var isSubmarine = ((Application)EntryPointBase.Current).AppOptions.CurrentLettersSet == 1;
            if(!isSubmarine)
            {
                RackPanels[(int)ShipType.Dolphin].SetActive(true);
                for (var i=0; i< ShipRackTextures.Count; i++)
                {
                    // Texture numbers start at 1, so index 0 loads ShipRackPath followed by 1.
                    var texture = EntryPointBase.ResourcesLoader.Load<Texture>(ShipRackPath + (i + 1));
                    ShipRackTextures[i].mainTexture = texture;
                }
            }
            else
            {
                RackPanels[(int)ShipType.Submarine].SetActive(true);
                for (var i = 0; i < SubmarineRackTextures.Count; i++)
                {
                    var texture = EntryPointBase.ResourcesLoader.Load<Texture>(SubmarineRackPath + (i + 1));
                    SubmarineRackTextures[i].mainTexture = texture;
                }
            }
        }

        void OnDisable()
        {
            foreach (var tx in ShipRackTextures)
            {
                EntryPointBase.ResourcesLoader.Unload(tx.mainTexture);
            }

            foreach (var tx in SubmarineRackTextures)
            {
                EntryPointBase.ResourcesLoader.Unload(tx.mainTexture);
            }
            // RackPanels is indexed by ShipType values and needs at least ShipType.Count entries.
            for (var i = 0; i < (int)ShipType.Count; i++)
            {
                RackPanels[i].SetActive(false);
            }
		}
	}
}
