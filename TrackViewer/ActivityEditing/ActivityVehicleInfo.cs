/*
 * Read-only description of one vehicle in a consist. ActivityConsistInfo builds it from a wagon
 * entry, the resolved file path and the size in metres read from that file. HasDimensions decides
 * whether the vehicle adds to the consist's total length and whether the preview draws it.
 */
using System;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityVehicleInfo
    {
        public string Name { get; private set; }
        public string Folder { get; private set; }
        public string FilePath { get; private set; }
        public bool IsEngine { get; private set; }
        public bool Flipped { get; private set; }
        public int UiD { get; private set; }
        public float WidthM { get; private set; }
        public float LengthM { get; private set; }

        /// <summary>
        /// Matches on the file name alone, case-insensitively, whatever the folder. It must agree
        /// with ActivityConsistInfo.IsService1EngineFile.
        /// </summary>
        public bool IsService1Engine
        {
            get
            {
                return !String.IsNullOrWhiteSpace(FilePath)
                    && String.Equals(System.IO.Path.GetFileName(FilePath), "servis1.eng", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// For servis1.eng any positive length counts. For example, width 3.0 and length 0.05 pass
        /// here but would fail the general rule.
        /// </summary>
        public bool HasDimensions
        {
            get
            {
                if (IsService1Engine)
                    return WidthM > 0.05f && LengthM > 0f;

                return WidthM > 0.05f && LengthM > 0.05f;
            }
        }

        /// <summary>
        /// Null strings are stored as empty strings. The sizes are stored exactly as given,
        /// including zeros.
        /// </summary>
        public ActivityVehicleInfo(string name, string folder, string filePath, bool isEngine, bool flipped, int uid, float widthM, float lengthM)
        {
            Name = name ?? String.Empty;
            Folder = folder ?? String.Empty;
            FilePath = filePath ?? String.Empty;
            IsEngine = isEngine;
            Flipped = flipped;
            UiD = uid;
            WidthM = widthM;
            LengthM = lengthM;
        }
    }
}
