/*
 * Extracts sprite data from Unity-style meta text by matching lines rather than fully parsing
 * YAML: sprite rectangles with names, the pixels-per-unit value and the texture wrap mode. Text is
 * split into lines on CR and LF. Values are isolated by splitting a line on every character of its
 * rule, which leaves the digits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Pages.ResourcesLoader
{
	// C# representation of a Sprite in YAML. <see cref="http://www.yaml.org/"/>
	[Serializable]
	public class SpriteInfo
	{
		/// <summary>
		/// Name, pixel rectangle within the texture and pixels per unit, which are fed straight
		/// into Sprite.Create.
		/// </summary>
		public string Name;
		public Rect Rect;
		public float Size;
	}

	/// <summary>
	/// Yaml parser.
	/// </summary>
	public class YAMLParser
	{
		// Rules of parsing YAML
		const string  spritesArrayParseRule = "[]";
		const string spritesNameRule = "- name: ";
		const string spritesParseRule = "sprites:";
        const string spritesSize = "spritePixelsToUnits: ";
		/// <summary>
		/// The leading spaces are part of the rules, so the indentation must match.
		/// </summary>
		const string xParseRule = "  x: ";
		const string yParseRule = "  y: ";
		const string widthParseRule = "  width: ";
		const string heightParseRule = "  height: ";
        const string wrapModeParseRule = "    wrapMode: ";

		/// <summary>
		/// Parses the meta-file of sprite
		/// </summary>
        /// <param name="yamlText">string containing all data from YAML</param>
		public static List<SpriteInfo> ParseSpritesRect (string yamlText)
		{
			var spriteInfos = new List<SpriteInfo>();

			bool beginParsing = false;
			SpriteInfo spriteInfo = new SpriteInfo();
			// Both characters act as separators and empty entries are dropped, so CRLF and LF text
			// give the same lines.
			var strings = yamlText.Split("\r\n".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
			foreach (var s in strings) {
				if (beginParsing)
				{
					// Only lines after "sprites:" are examined, and the value goes into the sprite
					// currently being built.
					if (s.Contains(spritesSize))
					{
						var size = s.Split(spritesSize.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
						spriteInfo.Size =  System.Convert.ToSingle(size[0]);
                        Debug.Log(spriteInfo.Size);
						continue;
					}
                    if (s.Contains (spritesNameRule)) {
						int iIndex = s.IndexOf(spritesNameRule);
						// For "    - name: Hero_0" this takes everything after the rule, giving
						// "Hero_0".
						var sSpriteName = s.Substring(iIndex + spritesNameRule.Length,
                            s.Length - spritesNameRule.Length - iIndex);
						spriteInfo.Name = sSpriteName;
						continue;
					}
                    if (s.Contains(xParseRule)) {
						// Splitting "  x: 12" on the characters space, x and colon leaves "12";
						// Convert.ToInt32 throws FormatException for a value such as "12.5".
						var x = s.Split(xParseRule.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
						// Rect is a struct held in a field of a class, so its members can be set
						// in place.
						spriteInfo.Rect.x = Convert.ToInt32(x[0]);
						continue;
					}
                    if (s.Contains(yParseRule)) {
						var y = s.Split(yParseRule.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
						spriteInfo.Rect.y = Convert.ToInt32(y[0]);
						continue;
					}
                    if (s.Contains(widthParseRule)) {
						var width = s.Split(widthParseRule.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
						spriteInfo.Rect.width = Convert.ToInt32(width[0]);
						continue;
					}
                    if (s.Contains(heightParseRule)) {
						var height = s.Split(heightParseRule.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
						spriteInfo.Rect.height = Convert.ToInt32(height[0]);
						// For each sprite the height line must come last, since it completes the
						// entry and starts a new one.
						spriteInfos.Add(spriteInfo);
						spriteInfo = new SpriteInfo();
						continue;
					}
				}
                if (s.Contains (spritesParseRule)) {
					// "sprites: []" means there are no slices, so null tells the caller to treat
					// the image as one sprite.
					if (s.Contains(spritesArrayParseRule)) {
						// If sprite doesn't contain specified rect -> return null
						return null;
					}
					beginParsing = true;
				}
			}
			return spriteInfos;
		}
		
		/// <summary>
		/// Parses the wrap mode.
		/// </summary>
        /// <param name="yamlText">string containing all data from YAML</param>
		public static TextureWrapMode ParseWrapMode (string yamlText)
		{
			var sWrapMode = String.Empty;
			var strings = yamlText.Split("\r\n".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
            foreach (var s in strings) {
                if (s.Contains (wrapModeParseRule)) {
                    var sTokens = s.Split (wrapModeParseRule.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
					sWrapMode = sTokens[0];
					break;
				}
			}
			var nMode = 0;
			// TryParse leaves 0 on failure, so a meta without a wrapMode line gives Repeat, while
			// 1 or any other number gives Clamp.
			int.TryParse(sWrapMode, out nMode);

			switch(nMode)
			{
			case 0:
				return TextureWrapMode.Repeat;
			case 1:
				return TextureWrapMode.Clamp;
			default:
				return TextureWrapMode.Clamp;
			}
		}
        
        /// <summary>
        /// Parses the sprite size.
        /// </summary>
        /// <param name="yamlText">string containing all data from YAML</param>
        public static float ParseSpriteSize (string yamlText)
		{
            var sSpriteSize = string.Empty;
			var strings = yamlText.Split("\r\n".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
			foreach (var s in strings) {
                if (s.Contains (spritesSize)) {
                    var sTokens = s.Split(spritesSize.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
					sSpriteSize = sTokens[0];
					break;
				}
			}
            // Throws FormatException when no spritePixelsToUnits line exists, because the empty
            // string cannot be converted.
            return System.Convert.ToSingle(sSpriteSize);
		}
	}
}
