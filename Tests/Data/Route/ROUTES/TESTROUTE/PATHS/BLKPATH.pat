SIMISA@@@@@@@@@@JINX0P0t______

TrackPDPs (
	TrackPDP ( -1 2 11.069 0 206.52 1 1 )
	TrackPDP ( -1 2 24.96 0 285.305 1 1 )
)
TrackPath (
	Name ( "Blocker" ) TrPathFlags ( 00000020 )
	TrPathNodes ( 2
		TrPathNode ( 00000000 1 4294967295 0 )
		TrPathNode ( 00000000 4294967295 4294967295 1 )
	)
)
