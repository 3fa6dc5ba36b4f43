SIMISA@@@@@@@@@@JINX0s1t______

shape (
	points ( 4 point ( -0.25 0 0 ) point ( 0.25 0 0 ) point ( -0.25 1.7 0 ) point ( 0.25 1.7 0 ) )
	normals ( 1 vector ( 0 0 -1 ) )
	matrices ( 1 matrix MAIN ( 1 0 0 0 1 0 0 0 1 0 0 0 ) )
	vtx_states ( 1 vtx_state ( 0 0 0 0 0 ) )
	prim_states ( 1 prim_state ( 0 0 tex_idxs ( 0 ) 0 0 0 ) )
	lod_controls ( 1 lod_control ( distance_levels ( 1 distance_level ( distance_level_header ( dlevel_selection ( 500 ) hierarchy ( 1 -1 ) )
		sub_objects ( 1 sub_object ( vertices ( 4 vertex ( 0 0 0 ) vertex ( 0 1 0 ) vertex ( 0 2 0 ) vertex ( 0 3 0 ) ) primitives ( 2 prim_state_idx ( 0 ) indexed_trilist ( vertex_idxs ( 6 0 1 2 2 1 3 ) ) ) ) ) ) ) ) )
)
