/*
 * Immutable key of material name, texture name, option bits, mip-map bias and cab shader key, so
 * equal keys can share one material. Equality and hashing must stay consistent: the material name
 * compares case-sensitively, the texture name ignoring case.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GNU.Gettext;
using NORVELIN.Common;
using Norvelin.Formats.Msts;
using System;
using MSTS = Norvelin.Formats.Msts;

namespace Norvelin.Viewer3D
{
    // for reusing materials
    public struct MaterialKey : IEquatable<MaterialKey>
    {
        public readonly string MaterialName;
        public readonly string TextureName;
        public readonly int Options;
        public readonly float MipMapBias;
        public readonly int CabShaderKey;

        public MaterialKey(string materialName, string textureName, int options, float mipMapBias, int cabShaderKey)
        {
            MaterialName = materialName;
            TextureName = textureName;
            Options = options;
            MipMapBias = mipMapBias;
            CabShaderKey = cabShaderKey;
        }

        /// <summary>
        /// float.Equals treats NaN as equal to NaN, so a NaN bias key still matches itself,
        /// consistent with its hash.
        /// </summary>
        public bool Equals(MaterialKey other)
        {
            return Options == other.Options &&
                   CabShaderKey == other.CabShaderKey &&
                   MipMapBias.Equals(other.MipMapBias) &&
                   string.Equals(MaterialName, other.MaterialName) &&
                   string.Equals(TextureName, other.TextureName, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            // Null or any other boxed type gives false.
            return obj is MaterialKey && Equals((MaterialKey)obj);
        }

        public override int GetHashCode()
        {
            // Repeated multiplication by 397 can exceed int range; unchecked wraps instead of
            // throwing under checked builds. Comparers mirror Equals so keys differing only in
            // texture-name case hash alike.
            unchecked // Overflow is fine, just wrap
            {
                return ((((((MaterialName != null ? StringComparer.Ordinal.GetHashCode(MaterialName) : 0) * 397) ^ (TextureName != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(TextureName) : 0)) * 397) ^ Options) * 397 ^ MipMapBias.GetHashCode()) * 397 ^ CabShaderKey;
            }
        }
    }
}
