SIMISA@@@@@@@@@@JINX0P0t______

TrackPDPs (
	TrackPDP ( -1 2 0 0 0 1 1 )
	TrackPDP ( -1 2 40.589 0 373.938 1 1 )
)
TrackPath (
	Name ( "Into the tunnel" )
	TrPathNodes ( 2
		TrPathNode ( 00000000 1 4294967295 0 )
		TrPathNode ( 00000000 4294967295 4294967295 1 )
	)
)
