/*
 * Reads a text shape file into plain lists. ShapeFile hands the shape block to shape, which fills
 * each list from its token. The nested types follow the file's own nesting: from lod_controls down
 * through distance levels and sub-objects to triangles, and from animations down to controllers
 * and keys. Entries refer to one another by index into these lists, such as a vertex to its point
 * and normal, or a primitive to its prim_state.
 */
using System.Collections.Generic;
using Norvelin.Parsers.Msts;
using Token = Norvelin.Parsers.Msts.STFReader.TokenProcessor;

namespace Norvelin.Formats.Msts
{
    /// <summary>
    /// A shape in text form (.s): shape ( points (...) … lod_controls (...) animations (...) ). Lists
    /// open with their count; lists the file leaves out stay empty.
    /// </summary>
    public class ShapeFile
    {
        public shape shape;

        public ShapeFile(string filename, bool suppressShapeWarnings)
        {
            using (var stf = new STFReader(filename, false))
                stf.ParseFile(new[] { new Token("shape", () => shape = new shape(stf)) });
        }
    }

    public class shape
    {
        public List<string> shader_names = new List<string>(), images = new List<string>();
        public List<point> points = new List<point>();
        public List<uv_point> uv_points = new List<uv_point>();
        public List<vector> normals = new List<vector>();
        public List<matrix> matrices = new List<matrix>();
        public List<texture> textures = new List<texture>();
        public List<light_model_cfg> light_model_cfgs = new List<light_model_cfg>();
        public List<vtx_state> vtx_states = new List<vtx_state>();
        public List<prim_state> prim_states = new List<prim_state>();
        public List<lod_control> lod_controls = new List<lod_control>();
        public List<animation> animations = new List<animation>();

        public shape(STFReader stf)
        {
            // Each token replaces its list wholesale, so a section that appears twice keeps only
            // its last copy.
            stf.ParseBlock(new[] {
                new Token("shader_names", () => shader_names = stf.Items("named_shader", () => stf.ReadStringBlock(null))),
                new Token("points", () => points = stf.Items("point", () => new point(stf))),
                new Token("uv_points", () => uv_points = stf.Items("uv_point", () => new uv_point(stf))),
                new Token("normals", () => normals = stf.Items("vector", () => new vector(stf))),
                new Token("matrices", () => matrices = stf.Items("matrix", () => new matrix(stf))),
                new Token("images", () => images = stf.Items("image", () => stf.ReadStringBlock(null))),
                new Token("textures", () => textures = stf.Items("texture", () => new texture(stf))),
                new Token("light_model_cfgs", () => light_model_cfgs = stf.Items("light_model_cfg", () => new light_model_cfg(stf))),
                new Token("vtx_states", () => vtx_states = stf.Items("vtx_state", () => new vtx_state(stf))),
                new Token("prim_states", () => prim_states = stf.Items("prim_state", () => new prim_state(stf))),
                new Token("lod_controls", () => lod_controls = stf.Items("lod_control", () => new lod_control(stf))),
                new Token("animations", () => animations = stf.Items("animation", () => new animation(stf))) });
        }
    }

    /// <summary>( x y z ).</summary>
    public class point
    {
        public float X, Y, Z;

        /// <summary>
        /// Anything after the third number is skipped. vector reads the same way through this
        /// constructor.
        /// </summary>
        public point(STFReader stf)
        {
            stf.MustMatch("(");
            X = stf.ReadFloat(STFReader.UNITS.None, null);
            Y = stf.ReadFloat(STFReader.UNITS.None, null);
            Z = stf.ReadFloat(STFReader.UNITS.None, null);
            stf.SkipRestOfBlock();
        }
    }

    /// <summary>A normal, ( x y z ).</summary>
    public class vector : point
    {
        public vector(STFReader stf) : base(stf) { }
    }

    public class uv_point
    {
        public float U, V;

        public uv_point(STFReader stf)
        {
            stf.MustMatch("(");
            U = stf.ReadFloat(STFReader.UNITS.None, null);
            V = stf.ReadFloat(STFReader.UNITS.None, null);
            stf.SkipRestOfBlock();
        }
    }

    /// <summary>matrix name ( ax ay az bx by bz cx cy cz dx dy dz ): three axes, then the translation.</summary>
    public class matrix
    {
        public string Name;
        public float AX, AY, AZ, BX, BY, BZ, CX, CY, CZ, DX, DY, DZ;

        public matrix(STFReader stf)
        {
            Name = stf.Open();
            var m = new float[12];
            // The values are read into an array first and then unpacked by position: m[0..2] is
            // the first axis, m[3..5] the second, m[6..8] the third and m[9..11] the translation.
            for (var i = 0; i < m.Length; i++) m[i] = stf.ReadFloat(STFReader.UNITS.None, null);
            // Skips any values past the twelfth, leaving the reader at the end of the block.
            stf.SkipRestOfBlock();
            AX = m[0]; AY = m[1]; AZ = m[2]; BX = m[3]; BY = m[4]; BZ = m[5];
            CX = m[6]; CY = m[7]; CZ = m[8]; DX = m[9]; DY = m[10]; DZ = m[11];
        }
    }

    /// <summary>( image filter mipMapLodBias [borderColour] ).</summary>
    public class texture
    {
        public int iImage;
        public uint BorderColor;

        public texture(STFReader stf)
        {
            stf.MustMatch("(");
            iImage = stf.ReadInt(null);
            // Reads the filter mode and the mipmap bias without keeping them.
            stf.ReadString();
            stf.ReadString();
            // The border colour is optional; when the block ends after the bias, BorderColor stays
            // 0.
            if (!stf.EndOfBlock()) BorderColor = stf.ReadHex(null);
            stf.SkipRestOfBlock();
        }
    }

    /// <summary>( flags uv_ops ( count uv_op… ( texAddrMode … ) … ) ).</summary>
    public class light_model_cfg
    {
        public List<uv_op> uv_ops = new List<uv_op>();

        public light_model_cfg(STFReader stf)
        {
            stf.MustMatch("(");
            // The flags are skipped.
            stf.ReadString();
            stf.ParseRestOfBlock(new[] { new Token("uv_ops", () => {
                stf.MustMatch("(");
                // The leading count is read and ignored. The loop runs until the closing bracket
                // instead, so a wrong count does not change how many uv_ops are kept.
                stf.ReadInt(null);
                while (!stf.EndOfBlock())
                {
                    // Consumes the entry's name and leaves its bracketed body for uv_op.
                    stf.ReadItem();
                    uv_ops.Add(new uv_op(stf));
                }
                // Closes the uv_ops block here, so ParseRestOfBlock resumes inside
                // light_model_cfg.
                stf.MustMatch(")");
            }) });
        }
    }

    public class uv_op
    {
        public int TexAddrMode;

        public uv_op(STFReader stf)
        {
            stf.MustMatch("(");
            // Only the first number is kept; the rest of the entry is skipped.
            TexAddrMode = stf.ReadInt(null);
            stf.SkipRestOfBlock();
        }
    }

    /// <summary>( flags matrix lightMaterial lightCfg lightFlags [matrix2] ).</summary>
    public class vtx_state
    {
        public int imatrix, LightCfgIdx;

        public vtx_state(STFReader stf)
        {
            stf.Open();
            // Values are read in a fixed order: flags dropped, matrix index kept, light material
            // dropped, light config index kept. lightFlags and any second matrix are then skipped.
            stf.ReadString();
            imatrix = stf.ReadInt(null);
            stf.ReadString();
            LightCfgIdx = stf.ReadInt(null);
            stf.SkipRestOfBlock();
        }
    }

    /// <summary>[name] ( flags shader tex_idxs ( count … ) zBias vtxState alphaTestMode lightCfg zBufMode ).</summary>
    public class prim_state
    {
        public int ishader, ivtx_state, alphatestmode;
        public int[] tex_idxs;

        public prim_state(STFReader stf)
        {
            // The result of Open is not kept, so a prim_state's optional name is dropped.
            stf.Open();
            stf.ReadString();
            ishader = stf.ReadInt(null);
            // The tex_idxs token must come right after the shader index.
            stf.MustMatch("tex_idxs");
            tex_idxs = stf.Ints();
            // zBias is dropped. After the vertex state and the alpha test mode are read, lightCfg
            // and zBufMode are skipped.
            stf.ReadString();
            ivtx_state = stf.ReadInt(null);
            alphatestmode = stf.ReadInt(null);
            stf.SkipRestOfBlock();
        }
    }

    public class lod_control
    {
        public List<distance_level> distance_levels = new List<distance_level>();

        public lod_control(STFReader stf)
        {
            stf.ParseBlock(new[] { new Token("distance_levels", () => distance_levels = stf.Items("distance_level", () => new distance_level(stf))) });
        }
    }

    public class distance_level
    {
        public distance_level_header distance_level_header;
        public List<sub_object> sub_objects = new List<sub_object>();

        public distance_level(STFReader stf)
        {
            stf.ParseBlock(new[] {
                new Token("distance_level_header", () => distance_level_header = new distance_level_header(stf)),
                new Token("sub_objects", () => sub_objects = stf.Items("sub_object", () => new sub_object(stf))) });
        }
    }

    /// <summary>dlevel_selection is the distance up to which the level shows; hierarchy gives the parent of each matrix (-1 for none).</summary>
    public class distance_level_header
    {
        public float dlevel_selection;
        /// <summary>
        /// Starts as an empty array, so a header without a hierarchy has length 0 rather than null.
        /// </summary>
        public int[] hierarchy = new int[0];

        public distance_level_header(STFReader stf)
        {
            stf.ParseBlock(new[] {
                new Token("dlevel_selection", () => dlevel_selection = stf.ReadFloatBlock(STFReader.UNITS.Distance, null)),
                new Token("hierarchy", () => hierarchy = stf.Ints()) });
        }
    }

    /// <summary>vertices and primitives ( count prim_state_idx ( n ) indexed_trilist (...) … ), a state holding for the lists after it.</summary>
    public class sub_object
    {
        public List<vertex> vertices = new List<vertex>();
        public List<primitive> primitives = new List<primitive>();

        public sub_object(STFReader stf)
        {
            stf.ParseBlock(new[] {
                new Token("vertices", () => vertices = stf.Items("vertex", () => new vertex(stf))),
                new Token("primitives", () => {
                    // state carries the most recent prim_state_idx to every indexed_trilist after
                    // it, because the closure reads the variable at each trilist. Example:
                    // prim_state_idx ( 3 ), two trilists, prim_state_idx ( 5 ), then one trilist
                    // gives states 3, 3 and 5. Trilists before any prim_state_idx get 0.
                    var state = 0;
                    stf.ParseBlock(new[] {
                        new Token("prim_state_idx", () => state = stf.ReadIntBlock(null)),
                        new Token("indexed_trilist", () => primitives.Add(new primitive { prim_state_idx = state, indexed_trilist = new indexed_trilist(stf) })) });
                }) });
        }
    }

    /// <summary>( flags point normal colour1 colour2 vertex_uvs ( count … ) ).</summary>
    public class vertex
    {
        public int ipoint, inormal;
        /// <summary>
        /// Stays an empty array, not null, when the vertex has no vertex_uvs.
        /// </summary>
        public int[] vertex_uvs = new int[0];

        public vertex(STFReader stf)
        {
            stf.MustMatch("(");
            // The flags are skipped, and the colour values after the normal are not kept.
            stf.ReadString();
            ipoint = stf.ReadInt(null);
            inormal = stf.ReadInt(null);
            stf.ParseRestOfBlock(new[] { new Token("vertex_uvs", () => vertex_uvs = stf.Ints()) });
        }
    }

    public class primitive
    {
        /// <summary>
        /// An index into shape.prim_states, taken from the last prim_state_idx seen in the
        /// sub_object.
        /// </summary>
        public int prim_state_idx;
        public indexed_trilist indexed_trilist;
    }

    /// <summary>( vertex_idxs ( count a b c … ) normal_idxs (...) flags (...) ).</summary>
    public class indexed_trilist
    {
        public List<vertex_idx> vertex_idxs = new List<vertex_idx>();

        public indexed_trilist(STFReader stf)
        {
            // Only vertex_idxs is read into fields; normal_idxs and flags are not kept.
            stf.ParseBlock(new[] { new Token("vertex_idxs", () => {
                var v = stf.Ints();
                // Values are taken three at a time, and a trailing one or two are dropped.
                // Example: seven values give two triangles, from indices 0–2 and 3–5. The loop
                // then stops at i = 6 because 8 < 7 fails.
                for (var i = 0; i + 2 < v.Length; i += 3) vertex_idxs.Add(new vertex_idx { a = v[i], b = v[i + 1], c = v[i + 2] });
            }) });
        }
    }

    /// <summary>The three vertices of a triangle.</summary>
    public class vertex_idx
    {
        public int a, b, c;
    }

    /// <summary>( frameCount frameRate anim_nodes ( count anim_node name ( controllers (...) ) … ) ).</summary>
    public class animation
    {
        public int FrameCount, FrameRate;
        public List<anim_node> anim_nodes = new List<anim_node>();

        public animation(STFReader stf)
        {
            stf.MustMatch("(");
            // Both are bare integers read before the anim_nodes token.
            FrameCount = stf.ReadInt(null);
            FrameRate = stf.ReadInt(null);
            stf.ParseRestOfBlock(new[] { new Token("anim_nodes", () => anim_nodes = stf.Items("anim_node", () => new anim_node(stf))) });
        }
    }

    /// <summary>The keys that move the matrix of the same name: tcb_rot, linear_pos or tcb_pos controllers.</summary>
    public class anim_node
    {
        public string Name;
        public List<controller> controllers = new List<controller>();

        public anim_node(STFReader stf)
        {
            Name = stf.Open();
            // Only tcb_rot builds a rotation controller that reads W; linear_pos and tcb_pos build
            // position controllers. Controllers are kept in file order.
            stf.ParseRestOfBlock(new[] { new Token("controllers", () => stf.ParseBlock(new[] {
                new Token("tcb_rot", () => controllers.Add(new controller(stf, true))),
                new Token("linear_pos", () => controllers.Add(new controller(stf, false))),
                new Token("tcb_pos", () => controllers.Add(new controller(stf, false))) })) });
        }
    }

    /// <summary>
    /// ( count key ( frame x y z [w …] ) … ): rotations as quaternions (slerp_rot, tcb_key) or
    /// positions (linear_key, tcb_key).
    /// </summary>
    public class controller : List<KeyPosition>
    {
        /// <summary>
        /// True for rotation keys, which carry W; false for position keys, whose W stays 0.
        /// </summary>
        public readonly bool Rotation;

        public controller(STFReader stf, bool rotation)
        {
            Rotation = rotation;
            stf.MustMatch("(");
            // The key count is ignored; keys are read until the controller's closing bracket.
            stf.ReadInt(null);
            while (!stf.EndOfBlock())
            {
                // Consumes the key's type name. Which fields are read depends only on rotation,
                // not on this name.
                stf.ReadItem();
                stf.MustMatch("(");
                var key = new KeyPosition { Frame = stf.ReadInt(null), X = stf.ReadFloat(STFReader.UNITS.None, null), Y = stf.ReadFloat(STFReader.UNITS.None, null), Z = stf.ReadFloat(STFReader.UNITS.None, null) };
                if (rotation) key.W = stf.ReadFloat(STFReader.UNITS.None, null);
                Add(key);
                // Skips any further values in the key after the ones read above.
                stf.SkipRestOfBlock();
            }
            // Closes the controller's own block.
            stf.MustMatch(")");
        }
    }

    public class KeyPosition
    {
        public int Frame;
        /// <summary>
        /// W stays 0 for position keys.
        /// </summary>
        public float X, Y, Z, W;
    }
}
