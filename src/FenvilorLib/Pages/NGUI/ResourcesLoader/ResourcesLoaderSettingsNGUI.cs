/*
 * Registers accessors that read and write the Texture an NGUI widget shows, keyed by component
 * type, so the resources loader can swap images without reflection. Each entry pairs a getter and
 * a setter with Type set to Texture.
 */
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Pages.ResourcesLoader;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Pages.NGUI.ResourcesLoader
{
    // The resources loader settings that also know NGUI's widgets: a UITexture takes the image as its texture,
    // a UISprite as the texture of its atlas.
    public class ResourcesLoaderSettingsNGUI : ResourcesLoaderSettingsBase
    {
        public override void InitComponentsWithoutReflection()
        {
            // Runs the base registration first, so these two entries are added next to the ones it
            // makes.
            base.InitComponentsWithoutReflection();

            ComponentsWithoutReflection.Add(typeof(UITexture), new List<AccessResources>
            {
                new AccessResources
                {
                    // A value that is not a Texture becomes null through "as", which clears the
                    // widget's texture.
                    GetResources = c => ((UITexture) c).mainTexture,
                    SetResources = (c, value) => ((UITexture) c).mainTexture = value as Texture,
                    Type = typeof (Texture)
                },
            });
            ComponentsWithoutReflection.Add(typeof(UISprite), new List<AccessResources>
            {
                new AccessResources
                {
                    // Needs a sprite with an atlas that has a material. Setting it changes the
                    // image of every sprite on that atlas.
                    GetResources = c => ((UISprite) c).atlas.spriteMaterial.mainTexture,
                    SetResources = (c, value) => ((UISprite) c).atlas.spriteMaterial.mainTexture = value as Texture,
                    Type = typeof (Texture)
                },
            });
        }
    }
}
