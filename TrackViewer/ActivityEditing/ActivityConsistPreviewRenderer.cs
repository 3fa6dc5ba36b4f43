/*
 * Draws a consist laid along the currently edited train path, starting at the path's first node. A
 * PathCursor walks the track between consecutive main path nodes one segment at a time, choosing
 * whichever direction reaches the next node. Each vehicle is drawn as an orange band with a dark
 * outline, as long and as wide as the vehicle, with a black cross line at its far end. Drawing
 * stops quietly at the first vehicle that does not fit on the path or meets track data the cursor
 * cannot follow.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Xna.Framework;
using NORVELIN.Common;
using NORVELIN.TrackViewer.Drawing;
using NORVELIN.TrackViewer.Editing;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityConsistPreviewRenderer
    {
        /// <summary>
        /// Supplies TrackDB and TsectionDat to the cursor. If this is null the cursor is invalid
        /// and nothing is drawn.
        /// </summary>
        private readonly RouteData routeData;

        public ActivityConsistPreviewRenderer(RouteData routeData)
        {
            this.routeData = routeData;
        }

        /// <summary>
        /// Vehicles are placed from the last list entry to the first, so the last vehicle sits at
        /// the path head and the first vehicle ends furthest along the path. Vehicles without
        /// dimensions are skipped and take up no length, so their neighbours close the gap.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Preview drawing must not crash TrackViewer when the MSTS route/path data is unusual.")]
        public void Draw(DrawArea drawArea, PathEditor pathEditor, ActivityConsistInfo consist)
        {
            if (drawArea == null || pathEditor == null || consist == null)
                return;

            if (!pathEditor.HasValidPath || pathEditor.CurrentTrainPath.FirstNode == null)
                return;

            if (consist.Vehicles == null || consist.Vehicles.Count == 0)
                return;

            PathCursor cursor = new PathCursor(routeData, pathEditor.CurrentTrainPath.FirstNode);
            if (!cursor.IsValid)
                return;

            for (int i = consist.Vehicles.Count - 1; i >= 0; i--)
            {
                ActivityVehicleInfo vehicle = consist.Vehicles[i];
                if (vehicle == null || !vehicle.HasDimensions)
                    continue;

                WorldLocation vehicleStart = cursor.Location;
                // When the path runs out or the track cannot be followed, the remaining vehicles
                // are not drawn. Vehicles already drawn stay on screen.
                if (!cursor.Advance(vehicle.LengthM))
                    break;

                WorldLocation vehicleEnd = cursor.Location;

                // Vehicle wagon shape: orange line (exactly vehicle width) with a
                // dark outline for contrast against the track. Boundary lines: black,
                // drawn after the vehicle lines so they overlay vehicle extents at the joints.
                drawArea.DrawLine(vehicle.WidthM + 0.35f,
                                  new Color(25, 25, 25, 220),
                                  vehicleStart,
                                  vehicleEnd);
                // Drawn over the outline, which is 0.35 m wider, so about 0.175 m of dark edge
                // shows on each side.
                drawArea.DrawLine(vehicle.WidthM,
                                  new Color(255, 200, 35, 190),
                                  vehicleStart,
                                  vehicleEnd);
                // Uses the cursor's heading at the vehicle's end and the same width as the
                // outline, so the line spans the whole band.
                DrawBoundary(drawArea, vehicleEnd, cursor.Angle, vehicle.WidthM + 0.35f);
            }

            // Same boundary at the path head.
            DrawBoundary(drawArea,
                         pathEditor.CurrentTrainPath.FirstNode.Location,
                         pathEditor.CurrentTrainPath.FirstNode.TrackAngle,
                         4.0f);
        }

        /// <summary>
        /// Draws a 0.15-wide black line turned a quarter turn from the path angle, with a length
        /// equal to width.
        /// </summary>
        private static void DrawBoundary(DrawArea drawArea, WorldLocation location, float pathAngle, float width)
        {
            // This is the location the cursor reports once it has no traveller.
            if (location == WorldLocation.None)
                return;

            drawArea.DrawLine(0.15f,
                              Color.Black,
                              location,
                              width,
                              pathAngle + MathHelper.PiOver2,
                              -width / 2f);
        }

        /// <summary>
        /// Keeps a Traveller for one path segment, running from fromNode to toNode, and moves on to
        /// the next main node when that segment is used up.
        /// </summary>
        private sealed class PathCursor
        {
            private readonly RouteData routeData;
            private TrainpathNode fromNode;
            private TrainpathNode toNode;
            private Traveller traveller;
            /// <summary>
            /// Distance still left from the traveller's position to toNode within the current
            /// segment.
            /// </summary>
            private float remainingInSegment;

            /// <summary>
            /// Becomes false as soon as a segment cannot be prepared, and every later Advance then
            /// returns false.
            /// </summary>
            public bool IsValid { get; private set; }

            public WorldLocation Location
            {
                get { return traveller == null ? WorldLocation.None : traveller.WorldLocation; }
            }

            public float Angle
            {
                get { return traveller == null ? 0f : traveller.RotY; }
            }

            /// <summary>
            /// Prepares the first segment immediately, so IsValid is already known once
            /// construction finishes.
            /// </summary>
            public PathCursor(RouteData routeData, TrainpathNode startNode)
            {
                this.routeData = routeData;
                this.fromNode = startNode;
                this.IsValid = PrepareSegment();
            }

            /// <summary>
            /// Returns true only when the whole distance was moved. If the rest fits in the segment
            /// (0.02 m slack), it moves and stops. Otherwise it moves to the segment end, subtracts
            /// that, and prepares the next segment. For example, 20 m with 12 m left moves 12 m,
            /// then 8 m of a new 30 m segment, leaving 22 m. A Move result above 0.05 m in
            /// magnitude counts as failure, and the guard caps the loop at 1000 iterations.
            /// </summary>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
                Justification = "Path data may contain unusual TDB/TSECTION combinations; preview should fail softly.")]
            public bool Advance(float distanceM)
            {
                if (!IsValid || traveller == null || distanceM < 0f)
                    return false;

                float leftToMove = distanceM;
                int guard = 0;

                while (leftToMove > 0.001f && guard++ < 1000)
                {
                    if (leftToMove <= remainingInSegment + 0.02f)
                    {
                        float moved = traveller.Move(leftToMove);
                        if (Math.Abs(moved) > 0.05f)
                            return false;

                        // Clamped because the slack can carry the move up to 0.02 m past the
                        // segment's measured end.
                        remainingInSegment = Math.Max(0f, remainingInSegment - leftToMove);
                        return true;
                    }

                    // A segment that is already exhausted needs no move before stepping to the
                    // next node.
                    if (remainingInSegment > 0.001f)
                    {
                        float moved = traveller.Move(remainingInSegment);
                        if (Math.Abs(moved) > 0.05f)
                            return false;

                        leftToMove -= remainingInSegment;
                    }

                    // If preparation fails here the traveller is cleared, so Location becomes None
                    // even though part of the distance was already moved.
                    fromNode = toNode;
                    if (!PrepareSegment())
                    {
                        IsValid = false;
                        return false;
                    }
                }

                // Reached when the loop never ran, for example a distance of 0, which returns
                // true. It is also reached when the 1000-iteration guard stops the loop with
                // distance left, which returns false.
                return leftToMove <= 0.001f;
            }

            /// <summary>
            /// Clears the traveller first, so any failure leaves Location None and Angle 0. Needs a
            /// next main node and a NextMainTvnIndex within 1 and TrackNodes.Length - 1 that points
            /// to a vector node. Forward and backward travellers both measure the distance to
            /// toNode, and the code treats a negative result as not reachable. The shorter
            /// non-negative one wins, with forward winning a tie. For example, forward -1 and
            /// backward 85 picks backward with 85 m remaining.
            /// </summary>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
                Justification = "Path data may contain unusual TDB/TSECTION combinations; preview should fail softly.")]
            private bool PrepareSegment()
            {
                traveller = null;
                remainingInSegment = 0f;

                if (routeData == null || routeData.TrackDB == null || routeData.TsectionDat == null || fromNode == null)
                    return false;

                toNode = fromNode.NextMainNode;
                if (toNode == null || fromNode.NextMainTvnIndex <= 0)
                    return false;

                if (fromNode.NextMainTvnIndex >= routeData.TrackDB.TrackNodes.Length)
                    return false;

                TrackNode tvn = routeData.TrackDB.TrackNodes[fromNode.NextMainTvnIndex];
                if (tvn == null || tvn.TrVectorNode == null)
                    return false;

                try
                {
                    Traveller forwardCandidate = new Traveller(routeData.TsectionDat,
                                                               routeData.TrackDB.TrackNodes,
                                                               tvn,
                                                               fromNode.Location.TileX, fromNode.Location.TileZ,
                                                               fromNode.Location.Location.X, fromNode.Location.Location.Z,
                                                               Traveller.TravellerDirection.Forward);
                    float forwardDistance = forwardCandidate.DistanceTo(tvn,
                                                                       toNode.Location.TileX, toNode.Location.TileZ,
                                                                       toNode.Location.Location.X, toNode.Location.Location.Y, toNode.Location.Location.Z);

                    Traveller backwardCandidate = new Traveller(forwardCandidate, Traveller.TravellerDirection.Backward);
                    float backwardDistance = backwardCandidate.DistanceTo(tvn,
                                                                          toNode.Location.TileX, toNode.Location.TileZ,
                                                                          toNode.Location.Location.X, toNode.Location.Location.Y, toNode.Location.Location.Z);

                    if (forwardDistance >= 0f && (backwardDistance < 0f || forwardDistance <= backwardDistance))
                    {
                        traveller = forwardCandidate;
                        remainingInSegment = forwardDistance;
                    }
                    else if (backwardDistance >= 0f)
                    {
                        traveller = backwardCandidate;
                        remainingInSegment = backwardDistance;
                    }
                    else
                    {
                        return false;
                    }

                    return remainingInSegment >= 0f;
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
