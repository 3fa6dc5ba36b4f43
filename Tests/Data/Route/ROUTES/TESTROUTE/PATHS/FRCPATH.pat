SIMISA@@@@@@@@@@JINX0P0t______

TrackPDPs (
	TrackPDP ( -1 2 0 0 0 1 1 )
	TrackPDP ( -1 2 0 0 40 1 1 )
	TrackPDP ( -1 2 10.619 0 208.61 1 1 )
	TrackPDP ( -1 2 10.907 0 211.596 1 1 )
)
TrackPath (
	Name ( "Forced route" ) TrPathFlags ( 00000020 )
	TrPathNodes ( 4
		TrPathNode ( 00000000 1 4294967295 0 )
		TrPathNode ( ea640002 2 4294967295 1 )
		TrPathNode ( ea650002 3 4294967295 2 )
		TrPathNode ( 00000000 4294967295 4294967295 3 )
	)
)
