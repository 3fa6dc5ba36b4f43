SIMISA@@@@@@@@@@JINX0P0t______

TrackPath ( Name ( Broken ) TrPathNodes ( 0 ) )
