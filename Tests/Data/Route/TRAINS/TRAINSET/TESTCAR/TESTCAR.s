SIMISA@@@@@@@@@@JINX0s1t______

shape (
	shape_header ( 00000000 00000000 )
	shader_names ( 1 named_shader ( TexDiff ) )
	points ( 3 point ( 0 0 0 ) point ( 1 0 0 ) point ( 0 2 -3 ) )
	uv_points ( 1 uv_point ( 0.5 1 ) )
	normals ( 1 vector ( 0 1 0 ) )
	matrices ( 1 matrix MAIN ( 0 0 1 0 1 0 -1 0 0 0 0 5 ) )
	images ( 1 image ( TESTCAR.ace ) )
	textures ( 1 texture ( 0 0 0 ff000000 ) )
	light_model_cfgs ( 1 light_model_cfg ( 00000000 uv_ops ( 1 uv_op_copy ( 3 0 ) ) ) )
	vtx_states ( 1 vtx_state ( 00000000 0 -5 0 00000002 ) )
	prim_states ( 1 prim_state Body ( 00000000 0 tex_idxs ( 1 0 ) 0 0 1 0 1 ) )
	lod_controls ( 1
		lod_control (
			distance_levels_header ( 0 )
			distance_levels ( 1
				distance_level (
					distance_level_header ( dlevel_selection ( 2000 ) hierarchy ( 1 -1 ) )
					sub_objects ( 1
						sub_object (
							sub_object_header ( 00000400 -1 -1 000001d2 000001c4 )
							vertices ( 3
								vertex ( 00000000 0 0 ffffffff ff000000 vertex_uvs ( 1 0 ) )
								vertex ( 00000000 1 0 ffffffff ff000000 vertex_uvs ( 1 0 ) )
								vertex ( 00000000 2 0 ffffffff ff000000 vertex_uvs ( 1 0 ) )
							)
							vertex_sets ( 1 vertex_set ( 0 0 3 ) )
							primitives ( 2
								prim_state_idx ( 0 )
								indexed_trilist ( vertex_idxs ( 3 0 1 2 ) normal_idxs ( 1 0 3 ) flags ( 1 00000000 ) )
							)
						)
					)
				)
			)
		)
	)
	animations ( 1
		animation ( 2 30 anim_nodes ( 1 anim_node MAIN ( controllers ( 1 tcb_rot ( 2 slerp_rot ( 0 0 0 0 1 ) slerp_rot ( 1 0 0.7071 0 0.7071 ) ) ) ) ) )
	)
)
