SIMISA@@@@@@@@@@JINX0P0t______

TrackPDPs (
	TrackPDP ( -1 2 0 0 95 1 1 )
	TrackPDP ( -1 2 10.907 0 211.596 1 1 )
)
TrackPath (
	Name ( "Ahead" ) TrPathFlags ( 00000020 )
	TrPathNodes ( 2
		TrPathNode ( 00000000 1 4294967295 0 )
		TrPathNode ( 00000000 4294967295 4294967295 1 )
	)
)
