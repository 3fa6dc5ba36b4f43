SIMISA@@@@@@@@@@JINX0w0t______

Tr_Worldfile (
	TrackObj ( UiD ( 1 ) FileName ( A1t100mStrt.s ) Position ( 0 0 50 ) QDirection ( 0 0 0 1 ) )
	Static ( UiD ( 10 ) FileName ( shed.s ) Position ( 30 0 220 ) QDirection ( 0 0.0871557 0 0.9961947 ) )
	Platform ( UiD ( 11 ) TrItemId ( 0 0 ) TrItemId ( 0 1 ) FileName ( platform.s ) Position ( 16 0 236 ) Matrix3x3 ( 1 0 0 0 1 0 0 0 1 ) )
	LevelCr ( UiD ( 12 ) LevelCrTiming ( 60 30 5 ) TrItemId ( 1 0 ) TrItemId ( 0 4 ) FileName ( xing.s ) Position ( 0 0 50 ) QDirection ( 0 0 0 1 ) )
)
