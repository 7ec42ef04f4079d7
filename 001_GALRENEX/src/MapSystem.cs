/*
 * Draws the map at the shared offset GAMEGLOBAL.MapMove_X/Y and updates that offset each frame,
 * either by a left-button drag or by an automatic scroll toward a target set by SetMapMove.
 * PrevCurPoint holds last frame's cursor so a drag moves the map by the cursor's change.
 * OnlySetMousePoint resyncs it, and End releases the map through DsFunc.End.
 */
using System;
using JaldaFen;
using JaldaFen_SECOND;

using Microsoft.Xna.Framework;

namespace GALRENEX
{
    public class MapSystem:IDisposable
    {
        /// <summary>
        /// Map data loaded from "data/map" in the constructor and drawn at the current offset in
        /// DrawAndInput.
        /// </summary>
        DsMap MainMapData;
        
        Point PrevCurPoint = Point.Zero;
        
        public bool IsMapAutoMove = false;
        
        int TarMoveX;
        int TarMoveY;
        
        public MapSystem()
        {
            MainMapData = new DsMap( "data/map", "map", "map_x", "_y", 512, 11, 10 );
        }
        public void DrawAndInput( bool ismove_ok )
        {
            Point point = GV.P_Input.GetCurPoint();
            if( ismove_ok && IsMapAutoMove==false )
            {
                //ドラッグして適当に移動
                if( GV.P_Input.GetButtonData(BUTTONDATA.L)==BUTTONSTATUS.DOWN && ismove_ok )
                {
                    // Moves by the cursor change since the last frame, then clamps to the CL17C
                    // bounds.
                    GAMEGLOBAL.MapMove_X += point.X - PrevCurPoint.X;
                    GAMEGLOBAL.MapMove_Y += point.Y - PrevCurPoint.Y;
                    if( GAMEGLOBAL.MapMove_X > CL17C.MAPMOVE_X_MAX )
                    {
                        GAMEGLOBAL.MapMove_X = CL17C.MAPMOVE_X_MAX;
					}
                    if( GAMEGLOBAL.MapMove_Y > CL17C.MAPMOVE_Y_MAX )
                    {
                        GAMEGLOBAL.MapMove_Y = CL17C.MAPMOVE_Y_MAX;
					}
                    if( GAMEGLOBAL.MapMove_X < CL17C.MAPMOVE_X_MIN )
                    {
                        GAMEGLOBAL.MapMove_X = CL17C.MAPMOVE_X_MIN;
					}
                    if( GAMEGLOBAL.MapMove_Y < CL17C.MAPMOVE_Y_MIN )
                    {
                        GAMEGLOBAL.MapMove_Y = CL17C.MAPMOVE_Y_MIN;
					}
                }
                
            }else if( IsMapAutoMove ) //しかるべき場所にとんでいくための移動
            {
                // Steps 40 along the straight line each frame: from an offset 100 away with dx 60
                // and dy 80, the step is 24 and 32.
                float distance = DdUtility.GetDistance( TarMoveX, TarMoveY, GAMEGLOBAL.MapMove_X, GAMEGLOBAL.MapMove_Y );
                int move_result_x = TarMoveX - GAMEGLOBAL.MapMove_X;
                int move_result_y = TarMoveY - GAMEGLOBAL.MapMove_Y;
                if( distance >= 40 )
                {
                    GAMEGLOBAL.MapMove_X += (int)(move_result_x * (40.0f/distance));
                    GAMEGLOBAL.MapMove_Y += (int)(move_result_y * (40.0f/distance));
                }else{
                    GAMEGLOBAL.MapMove_X = TarMoveX;
                    GAMEGLOBAL.MapMove_Y = TarMoveY;
                }
                // Snaps to the target and stops the scroll once within 2.
                if( DdUtility.GetDistance( GAMEGLOBAL.MapMove_X, GAMEGLOBAL.MapMove_Y, TarMoveX, TarMoveY ) <= 2 )
                {
                    GAMEGLOBAL.MapMove_X = TarMoveX;
                    GAMEGLOBAL.MapMove_Y = TarMoveY;
                    IsMapAutoMove = false;
                }
            }
            // Updated every frame, even without a drag, so a new drag starts with no jump.
            PrevCurPoint = point;
            
            MainMapData.Draw( GAMEGLOBAL.MapMove_X, GAMEGLOBAL.MapMove_Y );
        }
        public void SetMapMove( int center_x, int center_y )
        {
            IsMapAutoMove = true;
            // Offset that centres the given map point in the window, clamped to the same bounds as
            // dragging.
            TarMoveX = -center_x + GV.G_Main.Window_Width/2;
            if( TarMoveX > CL17C.MAPMOVE_X_MAX ) { TarMoveX = CL17C.MAPMOVE_X_MAX; }
            if( TarMoveX < CL17C.MAPMOVE_X_MIN ) { TarMoveX = CL17C.MAPMOVE_X_MIN; }
            TarMoveY = -center_y + GV.G_Main.Window_Height/2;
            if( TarMoveY > CL17C.MAPMOVE_Y_MAX ) { TarMoveY = CL17C.MAPMOVE_Y_MAX; }
            if( TarMoveY < CL17C.MAPMOVE_Y_MIN ) { TarMoveY = CL17C.MAPMOVE_Y_MIN; }
        }
        public void OnlySetMousePoint()
        {
            PrevCurPoint = GV.P_Input.GetCurPoint();
        }
        public void Dispose()
        {
            
        }
        public void End()
        {
            DsFunc.End( MainMapData );
            this.Dispose();
        }
    }
}
