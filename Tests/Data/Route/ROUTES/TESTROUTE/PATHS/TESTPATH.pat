SIMISA@@@@@@@@@@JINX0P0t______

Serial ( 1 )
TrackPDPs (
	TrackPDP ( -1 2 0 0 0 1 1 )
	TrackPDP ( -1 2 7.596 0 186.824 2 1 )
	TrackPDP ( -1 2 21.488 0 265.609 1 1 )
)
TrackPath (
	TrPathName ( TESTPATH )
	Name ( "Main line" )
	TrPathStart ( "End A" )
	TrPathEnd ( Testville )
	TrPathNodes ( 3
		TrPathNode ( 00000000 1 4294967295 0 )
		TrPathNode ( 00000000 2 4294967295 1 )
		TrPathNode ( 00000000 4294967295 4294967295 2 )
	)
)
