SIMISA@@@@@@@@@@JINX0P0t______

TrackPDPs (
	TrackPDP ( -1 2 0 0 0 1 1 )
	TrackPDP ( -1 2 0 0 40 1 1 )
	TrackPDP ( -1 2 0.4 0 119.995 1 1 )
	TrackPDP ( -1 2 21.488 0 265.609 1 1 )
)
TrackPath (
	Name ( "Waypoints" )
	TrPathNodes ( 4
		TrPathNode ( 00000000 1 4294967295 0 )
		TrPathNode ( 80800002 2 4294967295 1 )
		TrPathNode ( eb5a0002 3 4294967295 2 )
		TrPathNode ( 00000000 4294967295 4294967295 3 )
	)
)
