/*
 * SetImageWithReflection and ResetImageWithReflection both pick their target with FindImageMember
 * and write through SetMemberValue. A reset therefore clears the same member a load filled.
 * GetMemberType decides between the texture and sprite paths, and the sprite path hands the loaded
 * texture to EntryPointBase.ResourcesLoader to be cut, so the asset must be loaded first.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.FenvilorLib.Unity3D.Application;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Pages.ResourcesLoader
{
    // Puts a loaded image on a component the settings have no accessor for: through the component's first public
    // writable property (else field) that holds a Texture or a Sprite. A texture member gets the loaded texture,
    // a sprite member the sprite named SpriteName cut from it; resetting sets that member to null.
    public static class ReflectionLoader
    {
        public static void SetImageWithReflection(ObjectToLoad item, AssetToLoad asset)
        {
            var component = item.Component;
            // The member is looked up afresh on every call; nothing is cached per type.
            var member = FindImageMember(component.GetType());
            if (member == null)
            {
                Debug.LogError("No texture or sprite to load into on " + component.GetType().Name);
                return;
            }

            object value = asset.LoadedTexture;
            // Only a member typed Sprite or a subclass of it takes this path; every Texture-typed
            // member gets LoadedTexture as it is.
            if (typeof(Sprite).IsAssignableFrom(GetMemberType(member)))
            {
                // The cast needs LoadedTexture to be a Texture2D; any other Texture kind throws
                // InvalidCastException here.
                var sprites = EntryPointBase.ResourcesLoader.ExtractSprites(asset.PathWithoutExtension, (Texture2D)asset.LoadedTexture);
                value = sprites.Find(x => x.name.Equals(item.SpriteName));
            }
            SetMemberValue(member, component, value);
        }

        public static void ResetImageWithReflection(ObjectToLoad item)
        {
            var member = FindImageMember(item.Component.GetType());
            if (member != null)
            {
                SetMemberValue(member, item.Component, null);
            }
        }

        private static MemberInfo FindImageMember(Type type)
        {
            // Indexers and read-only properties are skipped. "First" follows GetProperties' order,
            // which .NET does not fix.
            var property = type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(p => p.CanWrite && p.GetIndexParameters().Length == 0 && IsImageType(p.PropertyType));
            if (property != null)
            {
                return property;
            }
            // This is reached only when no fitting property exists; a null result makes loading
            // log an error and resetting do nothing.
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(f => IsImageType(f.FieldType));
        }

        private static bool IsImageType(Type type)
        {
            return typeof(Texture).IsAssignableFrom(type) || typeof(Sprite).IsAssignableFrom(type);
        }

        private static Type GetMemberType(MemberInfo member)
        {
            var property = member as PropertyInfo;
            // Anything that is not a property is taken as a field, the only other kind
            // FindImageMember returns.
            return property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
        }

        private static void SetMemberValue(MemberInfo member, object target, object value)
        {
            var property = member as PropertyInfo;
            if (property != null)
            {
                property.SetValue(target, value, null);
            }
            else
            {
                ((FieldInfo)member).SetValue(target, value);
            }
        }
    }
}
