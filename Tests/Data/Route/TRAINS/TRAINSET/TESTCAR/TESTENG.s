SIMISA@@@@@@@@@@JINX0s1t______

shape (
	points ( 3 point ( 0 0 0 ) point ( 1 0 0 ) point ( 0 2 -3 ) )
	normals ( 1 vector ( 0 1 0 ) )
	matrices ( 2 matrix MAIN ( 1 0 0 0 1 0 0 0 1 0 0 0 ) matrix PANTOGRAPHTOP1 ( 1 0 0 0 1 0 0 0 1 0 4.5 5 ) )
	vtx_states ( 1 vtx_state ( 0 0 0 0 0 ) )
	prim_states ( 1 prim_state ( 0 0 tex_idxs ( 0 ) 0 0 0 ) )
	lod_controls ( 1 lod_control ( distance_levels ( 1 distance_level ( distance_level_header ( dlevel_selection ( 2000 ) hierarchy ( 2 -1 0 ) )
		sub_objects ( 1 sub_object ( vertices ( 3 vertex ( 0 0 0 ) vertex ( 0 1 0 ) vertex ( 0 2 0 ) ) primitives ( 2 prim_state_idx ( 0 ) indexed_trilist ( vertex_idxs ( 3 0 1 2 ) ) ) ) ) ) ) ) )
)
