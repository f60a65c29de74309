/*
 * Builds and animates a constellation figure from three meshes: quads for the stars, quads for the
 * lines between them, and a random field of background stars. Shaders read each quad's timing and
 * size from its normals and UVs. Set must run before Update. It loads the star graph, remaps
 * parsec distances piecewise around the median, orders the stars in breadth-first steps from the
 * star nearest the constellation direction, and writes each star's and line's reveal time into the
 * meshes. Each frame, Update uses the alpha and magnitude last given to UpdateParameters. It
 * tracks when the visibility and selection animations began, feeds sizes, colors and elapsed times
 * to the materials, and plays a sound as each step is reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.Sky
{
    public class StarGraph : MonoBehaviour
    {
        protected Constellation constellation;
        protected Vector3D constellationCenter = Vector3D.zero;
        [HideInInspector]
        public Vector3D rotationCenter = Vector3D.zero;
        private Transform Vertices;
        protected Renderer verticesRenderer;
        private Transform Lines;
        protected Renderer linesRenderer;
        private Transform FakeStars;
        protected Renderer fakeStarsRenderer;
        protected double constellationRadius;
        private Graph<Star> graph;
        /// <summary>
        /// Scene position of each star: its unit direction scaled by FakeDistance.
        /// </summary>
        private Dictionary<Star, Vector3> starPos = new Dictionary<Star, Vector3>();
        /// <summary>
        /// Reveal step of each star. After Set it holds the compacted step, from 0 to Depth.
        /// </summary>
        private Dictionary<Star, int> starOrder = new Dictionary<Star, int>();
        private double maxParsecDistance;
        private double medianParsecDistance;
        private double minParsecDistance = double.PositiveInfinity;
        /// <summary>
        /// Scale for the part of a distance below the median; distanceCoef2 scales the part above
        /// it (see FakeDistance).
        /// </summary>
        private double distanceCoef1;
        private double distanceCoef2;
        /// <summary>
        /// These bounds hold negated magnitudes, so maxMagnitude belongs to the brightest star.
        /// </summary>
        private double minMagnitude = double.PositiveInfinity;
        private double maxMagnitude = double.NegativeInfinity;
        /// <summary>
        /// Both fields hold Time.realtimeSinceStartup at the moment an animation began, or 0 when
        /// it is not running.
        /// </summary>
        protected float visibilityAnimationTime;
        protected float selectionAnimationTime;
        protected float AnimationTime = 1.5f;
        protected float StepTime = 0.15f;
		/// <summary>
		/// Corners of one atlas tile; they are offset per star to pick a color cell.
		/// </summary>
		private Vector2[] uvTemplate = new[] {
			new Vector2(0, 0),
			new Vector2(0, 1),
			new Vector2(1, 0),
			new Vector2(1, 1)
			};
        /// <summary>
        /// Set by UpdateParameters to 1 + 0.25 × magnitude; Update multiplies the star scales by
        /// it.
        /// </summary>
        private float magCoef = 1;
        private float stepTime;
        /// <summary>
        /// Highest reveal step after Set; it also caps the sound count in Update.
        /// </summary>
        private int Depth;

        public float starBaseScale = 5;
        public float starSelectedScale = 20;
        public float starInfoScale = 24;
        public double starVariance = 0.5;

        public float lineBaseWidth = 1.5f;
        public float lineSelectedWidth = 3;
        public float lineBaseAlpha = 0.4f;
        public float lineInfoAlpha = 0.2f;
        public float lineOffset = 4;
        public float lineFade = 40;

        public int fakeStarNumber = 100;
        public float fakeStarScale = 24;
        public float fakeStarDegree = 4;

        public virtual void Set(Constellation constellation)
        {
            this.constellation = constellation;
            // Vertices are stars. Each arc is a Key/Value pair of stars that becomes one line
            // quad.
            graph = ObjectsDB.GetStarsPairs(constellation);

            Vertices = transform.Find("Vertices");
            verticesRenderer = Vertices.GetComponent<Renderer>();

            Lines = transform.Find("Lines");
            linesRenderer = Lines.GetComponent<Renderer>();

            FakeStars = transform.Find("FakeStars");
            fakeStarsRenderer = FakeStars.GetComponent<Renderer>();

            int vertNum = graph.vertices.Count;
            int arcsNum = graph.arcs.Count;

            // These are reset because Set may run again on the same component.
            minParsecDistance = double.PositiveInfinity;
            maxParsecDistance = 0;
            minMagnitude = double.PositiveInfinity;
            maxMagnitude = double.NegativeInfinity;

            List<double> distances = new List<double>();

            for (int i = 0; i != vertNum; i++)
            {
                var v = graph.vertices[i];
                var d = v.distance;
                minParsecDistance = Math.Min(minParsecDistance, d);
                maxParsecDistance = Math.Max(maxParsecDistance, d);
                distances.Add(d);

                // Negated so that a brighter star (smaller magnitude) gives a larger value.
                var mag = -(double) v.magnitude;
                minMagnitude = Math.Min(minMagnitude, mag);
                maxMagnitude = Math.Max(maxMagnitude, mag);
            }

            // Sorted ascending. Comparing by the sign of the double difference keeps fractional
            // gaps from collapsing to zero.
            distances.Sort((x, y) => Math.Sign(x - y));
            // Takes the upper middle element for even counts; for example, 4 stars use index 2.
            medianParsecDistance = distances[vertNum / 2];

            double down = medianParsecDistance - minParsecDistance;
            double up = maxParsecDistance - medianParsecDistance;
            double sourceRadius = 2 * constellation.RadiusInScene;
            // Each side of the median is stretched to span twice the constellation's scene radius,
            // and a zero-width side uses divisor 1. Example: distances 10, 30 and 110 pc with
            // RadiusInScene 5 give distanceCoef1 = 10/20 = 0.5 and distanceCoef2 = 10/80 = 0.125.
            distanceCoef1 = sourceRadius / (down > 0 ? down : 1);
            distanceCoef2 = sourceRadius / (up > 0 ? up : 1);

            starPos.Clear();
            var sourcePos = new Dictionary<Star, Vector3>();

            for (int i = 0; i != vertNum; i++)
            {
                var v = graph.vertices[i];
                sourcePos[v] = v.direction;
                starPos[v] = sourcePos[v] * (float) FakeDistance(v.distance);
            }

            double minPositon = FakeDistance(minParsecDistance);
            double maxPosition = FakeDistance(maxParsecDistance);
            var constellationDirection = constellation.direction;

            // Center and half-width of the remapped depth span, measured along the constellation
            // direction; used for the bounds and by the line shader.
            constellationCenter = constellationDirection * ((maxPosition + minPositon) / 2);
            constellationRadius = (maxPosition - minPositon) / 2;

            var fakeCenter = constellationDirection * Constellation.MagicDistance;

            // The rotation center lies halfway between the depth center and the point at
            // MagicDistance; FunCameraDistance and the background stars use it.
            rotationCenter = (fakeCenter + constellationCenter) / 2;

            // The star and line meshes get this fixed box, ten depth radii wide on each axis,
            // instead of bounds computed from their vertices.
            Bounds bounds = new Bounds(
                constellationCenter,
                Vector3D.one * 10 * constellationRadius);

            // Pick vertex closest to the constellation direction
            Star vertexToStart = null;
            {
                float vertexToStartDistance = float.PositiveInfinity;
                foreach (var p in starPos.Keys)
                {
                    // Unit directions are compared rather than remapped positions, so depth does
                    // not affect which star is chosen.
                    float dist = ((Vector3) constellationDirection - sourcePos[p]).sqrMagnitude;
                    if (vertexToStartDistance > dist)
                    {
                        vertexToStartDistance = dist;
                        vertexToStart = p;
                    }
                }
            }

            {
                starOrder.Clear();
                Depth = 0;

                if (vertexToStart != null && vertNum > 1)
                {
                    starOrder[vertexToStart] = 0;
                    int prevLength = 1;

                    while (prevLength < vertNum)
                    {
                        Depth++;

                        // One breadth-first layer per pass. An unvisited neighbour of a star from
                        // an earlier layer gets the current Depth. The "< Depth" test stops stars
                        // added in this same pass from spreading further during it.
                        foreach (var p in graph.arcs)
                        {
                            if (starOrder.ContainsKey(p.Key) && starOrder[p.Key] < Depth &&
                                !starOrder.ContainsKey(p.Value))
                            {
                                starOrder[p.Value] = Depth;
                            }
                            if (starOrder.ContainsKey(p.Value) && starOrder[p.Value] < Depth &&
                                !starOrder.ContainsKey(p.Key))
                            {
                                starOrder[p.Key] = Depth;
                            }
                        }

                        // If a pass adds nothing because the graph is disconnected, the first
                        // unvisited vertex in list order joins this layer, so the loop always
                        // ends.
                        if (starOrder.Count == prevLength)
                        {
                            foreach (var p in graph.vertices)
                            {
                                if (!starOrder.ContainsKey(p))
                                {
                                    starOrder[p] = Depth;
                                    break;
                                }
                            }
                        }

                        prevLength = starOrder.Count;
                    }

                    // Vertices are sorted by layer; the mesh loops and GetStars see this order.
                    graph.vertices.Sort((x, y) => Math.Sign(starOrder[x] - starOrder[y]));

                    // Re-steps the sorted stars. Depth grows on every layer change, and also
                    // whenever the proportional step i × stepsToDraw / (n − 1) gets ahead of it.
                    // Example with 5 stars in layers 0, 1, 1, 1, 1: stepsToDraw is 4, and the
                    // stars get steps 0, 1, 2, 3, 4.
                    int stepsToDraw = Math.Min(8, vertNum - 1);
                    Depth = 0;
                    for (int i = 0, prevStep = 0; i != vertNum; i++)
                    {
                        var v = graph.vertices[i];
                        var step = starOrder[v];
                        var trueStep = i*stepsToDraw/(vertNum-1);
                        if (step > prevStep || trueStep > Depth)
                        {
                            Depth++;
                        }
                        starOrder[v] = Depth;
                        prevStep = step;
                    }
                }
                else if (vertexToStart != null)
                {
                    // A lone star has nothing to order; it is revealed at the first step.
                    starOrder[vertexToStart] = 0;
                }
            }

            // Each step normally lasts StepTime, shortened so that all Depth + 1 steps fit within
            // AnimationTime. For Depth 14 this gives min(0.15, 1.5/15) = 0.1 s.
            stepTime = Mathf.Min(StepTime, AnimationTime/(Depth + 1));
            visibilityAnimationTime = 0;
            selectionAnimationTime = 0;
            // Reset so that selection sounds are counted from the first step again.
            soundTrack = 0;

            var verticesMeshFilter = Vertices.GetComponent<MeshFilter>();

            if (verticesMeshFilter.mesh == null)
            {
                verticesMeshFilter.mesh = new Mesh();
            }
            else
            {
                verticesMeshFilter.mesh.Clear();
            }

            // Each star gets four vertices, all at its position, and two triangles. Corner offsets
            // are carried in the normals.
            var verticesVertices = new Vector3[vertNum*4];
            var verticesNormals = new Vector3[vertNum*4];
            var verticesUv = new Vector2[vertNum*4];
            var verticesTriangles = new int[vertNum*6];

            for (int i = 0; i != vertNum; i++)
            {
                var v = graph.vertices[i];
                var pos = starPos[v];

                verticesVertices[i*4 + 0] = pos;
                verticesVertices[i*4 + 1] = pos;
                verticesVertices[i*4 + 2] = pos;
                verticesVertices[i*4 + 3] = pos;

                float scale = 1;
                if (maxMagnitude > minMagnitude)
                {
                    // Maps the negated magnitude linearly from 1 − starVariance for the dimmest
                    // star to 1 + starVariance for the brightest. With 0.5, that is 0.5 to 1.5.
                    // When all magnitudes are equal the scale stays 1.
                    scale = (float) (1 - starVariance + 2*starVariance*(-v.magnitude - minMagnitude)/
                                     (maxMagnitude - minMagnitude));
                }

                // Step k is revealed at (k + 1) × stepTime, stored in the normal's z; the normal's
                // x and y carry the signed corner offsets.
                float time = (starOrder[v] + 1)*stepTime;

                verticesNormals[i*4 + 0] = new Vector3(-scale, -scale, time);
                verticesNormals[i*4 + 1] = new Vector3(-scale, scale, time);
                verticesNormals[i*4 + 2] = new Vector3(scale, -scale, time);
                verticesNormals[i*4 + 3] = new Vector3(scale, scale, time);

                // The atlas has 2 columns and 4 rows: the column is colorTable / 4 and the row
                // from the bottom is 3 − colorTable % 4. For example, 5 gives column 1 and v from
                // 0.5 to 0.75.
                int colorTable = SkyUtils.ColorIndexFromBV(v.bv)/16;

                for (int j = 0; j != 4; j++)
                {
                    verticesUv[i*4 + j] = new Vector2(0.5f*(uvTemplate[j].x + colorTable/4),
                                                      0.25f*(uvTemplate[j].y + 3 - colorTable%4));
                }
            }

            for (int i = 0; i != vertNum; i++)
            {
                // Two triangles per quad, (0, 1, 2) and (2, 1, 3).
                verticesTriangles[i*6 + 0] = i*4 + 0;
                verticesTriangles[i*6 + 1] = i*4 + 1;
                verticesTriangles[i*6 + 2] = i*4 + 2;
                verticesTriangles[i*6 + 3] = i*4 + 2;
                verticesTriangles[i*6 + 4] = i*4 + 1;
                verticesTriangles[i*6 + 5] = i*4 + 3;
            }

            verticesMeshFilter.mesh.vertices = verticesVertices;
            verticesMeshFilter.mesh.normals = verticesNormals;
            verticesMeshFilter.mesh.uv = verticesUv;
            verticesMeshFilter.mesh.triangles = verticesTriangles;
            verticesMeshFilter.mesh.bounds = bounds;

            var linesMeshFilter = Lines.GetComponent<MeshFilter>();

            if (linesMeshFilter.mesh == null)
            {
                linesMeshFilter.mesh = new Mesh();
            }
            else
            {
                linesMeshFilter.mesh.Clear();
            }

            var linesVertices = new Vector3[arcsNum*4];
            var linesNormals = new Vector3[arcsNum*4];
            var linesUv = new Vector2[arcsNum*4];
            var linesUv2 = new Vector2[arcsNum*4];
            var linesTriangles = new int[arcsNum*6];

            for (int i = 0; i != arcsNum; i++)
            {
                var arc = graph.arcs[i];

                var s0 = arc.Key;
                var s1 = arc.Value;

                // Each line is oriented from the star revealed earlier to the one revealed later,
                // so that time.x ≤ time.y below.
                if (starOrder[s0] > starOrder[s1])
                {
                    s0 = graph.arcs[i].Value;
                    s1 = graph.arcs[i].Key;
                }

                var pos0 = starPos[s0];

                linesVertices[i*4 + 0] = pos0;
                linesVertices[i*4 + 1] = pos0;
                linesVertices[i*4 + 2] = pos0;
                linesVertices[i*4 + 3] = pos0;


                var pos1 = starPos[s1];

                // The normal slot carries the end star's position, and uv holds the corner signs.
                linesNormals[i*4 + 0] = pos1;
                linesNormals[i*4 + 1] = pos1;
                linesNormals[i*4 + 2] = pos1;
                linesNormals[i*4 + 3] = pos1;

                linesUv[i*4 + 0] = new Vector2(-1, -1);
                linesUv[i*4 + 1] = new Vector2(-1, 1);
                linesUv[i*4 + 2] = new Vector2(1, -1);
				linesUv[i*4 + 3] = new Vector2(1, 1);

                // uv2 holds the reveal times of both ends. For example, steps 2 and 3 with
                // stepTime 0.1 give (0.3, 0.4).
                var time = new Vector2(starOrder[s0] + 1, starOrder[s1] + 1)*stepTime;

                linesUv2[i*4 + 0] = time;
                linesUv2[i*4 + 1] = time;
                linesUv2[i*4 + 2] = time;
                linesUv2[i*4 + 3] = time;
            }

            for (int i = 0; i != arcsNum; i++)
            {
                linesTriangles[i*6 + 0] = i*4 + 0;
                linesTriangles[i*6 + 1] = i*4 + 1;
                linesTriangles[i*6 + 2] = i*4 + 2;
                linesTriangles[i*6 + 3] = i*4 + 2;
                linesTriangles[i*6 + 4] = i*4 + 1;
                linesTriangles[i*6 + 5] = i*4 + 3;
            }

            linesMeshFilter.mesh.vertices = linesVertices;
            linesMeshFilter.mesh.normals = linesNormals;
            linesMeshFilter.mesh.uv = linesUv;
            linesMeshFilter.mesh.uv2 = linesUv2;
            linesMeshFilter.mesh.triangles = linesTriangles;
            linesMeshFilter.mesh.bounds = bounds;

            // Fake backround

            var fakestarMeshFilter = FakeStars.GetComponent<MeshFilter>();

            if (fakestarMeshFilter.mesh == null)
            {
                fakestarMeshFilter.mesh = new Mesh();
            }
            else
            {
                fakestarMeshFilter.mesh.Clear();
            }

            // Size of the background field: twice the tangent of half the target field of view,
            // times FunCameraDistance. FunCameraDistance needs constellationCenter and
            // rotationCenter, both set earlier in Set.
            float radius = (float) (2*Math.Tan(constellation.targetFov/2*Mathf.Deg2Rad)*
                                    FunCameraDistance(constellationDirection));

            var rotationCenterf = (Vector3) rotationCenter;

            var FS4Vert = new Vector3[fakeStarNumber*4];
            var FS4Uv = new Vector2[fakeStarNumber*4];
            var FS4Trig = new int[fakeStarNumber*6];

            for (int i = 0; i != fakeStarNumber; i++)
            {
                // Positions come from UnityEngine.Random, so they change on every Set call.
                var pos = UnityEngine.Random.insideUnitSphere*radius + rotationCenterf;

                FS4Vert[i*4 + 0] = pos;
                FS4Vert[i*4 + 1] = pos;
                FS4Vert[i*4 + 2] = pos;
                FS4Vert[i*4 + 3] = pos;

                // A random draw raised to fakeStarDegree favours small sizes, with a floor of 0.2.
                // With degree 4, a draw of 0.5 gives 0.0625, which is clamped to 0.2.
                float scale = fakeStarScale*Mathf.Clamp(Mathf.Pow(UnityEngine.Random.Range(0, 1.0f), fakeStarDegree),
                                                        0.2f,
                                                        1);
                FS4Uv[i*4 + 0] = new Vector2(-scale, -scale);
                FS4Uv[i*4 + 1] = new Vector2(-scale, scale);
                FS4Uv[i*4 + 2] = new Vector2(scale, -scale);
                FS4Uv[i*4 + 3] = new Vector2(scale, scale);
            }

            for (int i = 0; i != fakeStarNumber; i++)
            {
                FS4Trig[i*6 + 0] = i*4 + 0;
                FS4Trig[i*6 + 1] = i*4 + 1;
                FS4Trig[i*6 + 2] = i*4 + 2;
                FS4Trig[i*6 + 3] = i*4 + 2;
                FS4Trig[i*6 + 4] = i*4 + 1;
                FS4Trig[i*6 + 5] = i*4 + 3;
            }

            fakestarMeshFilter.mesh.vertices = FS4Vert;
            fakestarMeshFilter.mesh.uv = FS4Uv;
            fakestarMeshFilter.mesh.triangles = FS4Trig;

            // Unlike the other two meshes, this one gets no normals and computes its bounds from
            // its vertices.
            fakestarMeshFilter.mesh.RecalculateBounds();
        }

        private double FakeDistance(double distance)
        {
            // Piecewise linear remap. Continuing the example from Set: 70 pc gives (30 − 10) × 0.5
            // + 40 × 0.125 = 15, plus MagicDistance × (1 + 0.25 × scale).
            double down = Math.Min(distance, medianParsecDistance);
            double up = distance - down;
            down -= minParsecDistance;
            down *= distanceCoef1;
            up *= distanceCoef2;
            double visibleScale = 1 + constellation.scale*0.25;
            return down + up + Constellation.MagicDistance*visibleScale;
        }

        private float _alpha;
        public float alpha
        {
            get { return _alpha; }
        }

        private float delay;

        public void UpdateParameters(bool targetVisible, bool imageVisible, float magnitude)
        {
            // The step passed to MathEx.go_to is the frame time, but never less than 0.05.
            MathEx.go_to(ref _alpha, targetVisible ? 1 : 0, Mathf.Max(0.05f, Time.deltaTime));
            // Update subtracts this delay from the elapsed time of both animations.
            delay = imageVisible ? 0.25f : 0;
            magCoef = 1 + 0.25f*magnitude;
        }

        private int soundTrack;

        public virtual void Update()
        {
            transform.position = SkyCoreBase.NavigatorPosition;

            var color = VisualState.GetColorByKey("FilterColor");

            float InfoFade = InfoState.infoFade;

            // Rises linearly from 0 at a field of view of 0.01 to 1 at a field of view of 1, then
            // is multiplied by alpha; for example, 0.505 gives 0.5.
            float w = Mathf.Clamp01((float) ((SkyCoreBase.Viewer.UniversalFieldOfView - 0.01)/(1 - 0.01)))*alpha;
            float fakestarAlpha = constellation.ScaleBrightness(SkyCoreBase.Viewer.UniversalFieldOfView)*alpha;
            float fadeAlha = 0;
            // While this constellation's info view is fading in, star and line alpha blend toward
            // 1 and the background stars get up to 0.8. Otherwise both are scaled by InfoFade⁴
            // (0.5 gives 0.0625), and the background stays at 0.
            if (InfoFade < 1 && InfoState.skyObject == constellation)
            {
                w = w*InfoState.infoFade + 1 - InfoState.infoFade;
                fakestarAlpha = fakestarAlpha*InfoFade + 1 - InfoState.infoFade;
                fadeAlha = 0.8f * (1 - InfoFade);
            }
            else
            {
                float infoFade = Mathf.Pow(InfoFade, 4);
                w *= infoFade;
                fakestarAlpha *= infoFade;
            }

            bool isSelected = constellation == SkyCoreBase.SelectedObject;

            // The start time is recorded when alpha reaches 1 while selected. It is cleared when
            // alpha drops to 0 or selection is lost, so each new selection replays the animation.
            if (alpha == 1 && isSelected && selectionAnimationTime == 0)
            {
                selectionAnimationTime = Time.realtimeSinceStartup;
            }
            else if (alpha == 0 || !isSelected)
            {
                if (selectionAnimationTime > 0)
                {
                    selectionAnimationTime = 0;
                }
            }

            if (alpha == 1 && visibilityAnimationTime == 0)
            {
                visibilityAnimationTime = Time.realtimeSinceStartup;
            }
            else if (alpha == 0 && visibilityAnimationTime > 0)
            {
                visibilityAnimationTime = 0;
            }

            // Elapsed seconds minus the delay: negative during the delay, and 0 while no animation
            // is running.
            float visibilityAnimation = visibilityAnimationTime > 0
                                            ? Time.realtimeSinceStartup - visibilityAnimationTime - delay
                                            : 0;
            float selectionAnimation = selectionAnimationTime > 0
                                           ? Time.realtimeSinceStartup - selectionAnimationTime - delay
                                           : 0;

            var clampedMagnitude = MathEx.clamp(maxMagnitude, -1.0, 1.0);
            // Clamped to [−1, 1], then blended from 1 to 1.25: −1 gives 1, 0 gives 1.125 and 1
            // gives 1.25.
            var magfix = ((clampedMagnitude + 1) * 1.25 + (1 - clampedMagnitude) * 1) / 2;
            var baseCoef = (1 + 2.5 * SkyCoreBase.Viewer.Scale) * Utils.PixelScale(1);
            var magCoef = magfix * (baseCoef * this.magCoef);
            var fixedBaseScale = starBaseScale * magCoef;
            var fixedSelectedScale = starSelectedScale * magCoef;
            var fixedInfoScale = starInfoScale * baseCoef;
            // The selected-star size blends toward the info size as InfoFade falls.
            var fixedScale = fixedSelectedScale * InfoFade + fixedInfoScale * (1 - InfoFade);

            verticesRenderer.material.SetFloat("_BaseScale", (float) fixedBaseScale);
            verticesRenderer.material.SetFloat("_SelectedScale", (float) fixedScale);
            verticesRenderer.material.SetFloat("_MinStar", InfoFade);
            verticesRenderer.material.SetFloat("_AnimationTime", selectionAnimation);
            verticesRenderer.material.SetColor("_Color", color * w);

            // lines are thicker at the start of the animations
            var baseWidth = lineBaseWidth * (visibilityAnimation > 0 ? (1.75f + visibilityAnimation) / (1 + visibilityAnimation) : 1);
            var selectWidth = lineSelectedWidth * (selectionAnimation > 0 ? (2.25f + selectionAnimation) / (1 + selectionAnimation) : 1);

            linesRenderer.material.SetFloat("_BaseWidth", baseWidth * Utils.PixelScale(1));
            linesRenderer.material.SetFloat("_SelectedWidth", selectWidth * Utils.PixelScale(1));
            linesRenderer.material.SetFloat("_StarOffset", lineOffset * Utils.PixelScale(1));
            linesRenderer.material.SetFloat("_StarFade", lineFade * Utils.PixelScale(1));

            var cameraDir = (Vector3) SkyCoreBase.Viewer.Forward;
            linesRenderer.material.SetVector("_CameraDir", cameraDir);
            linesRenderer.material.SetVector("_Center", (Vector3) constellationCenter);
            linesRenderer.material.SetFloat("_Radius", (float) constellationRadius);
            linesRenderer.material.SetFloat("_InfoFade", InfoFade);
            linesRenderer.material.SetFloat("_Alpha", lineBaseAlpha * InfoFade + lineInfoAlpha * (1 - InfoFade));
            linesRenderer.material.SetFloat("_VisibilityTime", visibilityAnimation);
            linesRenderer.material.SetFloat("_SelectionTime", selectionAnimation);
            linesRenderer.material.SetColor("_Color", color * fakestarAlpha);

            fakeStarsRenderer.material.SetFloat("_Scale", (float) baseCoef);
            fakeStarsRenderer.material.SetColor("_Color", color * fadeAlha);

            // One sound per newly reached step, with the count capped at Depth + 1. For example,
            // stepTime 0.1 and 0.35 s elapsed give 3.
            if(selectionAnimation > 0 && stepTime > 0)
            {
                int sound = Math.Min((int)(selectionAnimation / stepTime), Depth+1);
                if(soundTrack < sound) Audio.PlayOneOfCategory("Stars");
                soundTrack = sound;
            }
        }

        public virtual double FunCameraDistance(Vector3D ray)
        {
            // Measured from rotationCenter along ray, this gives the far crossing with a sphere
            // centered on constellationCenter whose radius is the center's distance from the
            // origin. The result is capped at 1.25 times the distance from the origin to
            // rotationCenter.
            double radBig = constellationCenter.magnitude;

            // projection of the center offset onto the ray
            double pp = Vector3D.Dot(constellationCenter - rotationCenter, ray);

            // The closest to the center point
            Vector3D pos = rotationCenter + pp * ray;

            // the distance from it to the center
            double ppsqr = (constellationCenter - pos).sqrMagnitude;

            return Math.Min(rotationCenter.magnitude * 1.25, pp + Math.Sqrt(radBig * radBig - ppsqr));
        }

        public List<Star> GetStars()
        {
            // Returns the graph's own list, which Set has sorted by layer.
            return graph.vertices;
        }

        public Vector3D GetStarPos(Star s)
        {
            // A star that is not in the current graph throws KeyNotFoundException.
            return starPos[s];
        }
    }
}
