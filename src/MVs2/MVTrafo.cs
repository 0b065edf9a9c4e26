namespace MVs2
{
    /// <summary>
    /// Transformation Matrix and associated settings
    /// </summary>
    public class MVTrafo
    {
        private double[,]   T=new double[4,4];                  // transformation matrix, bei aktuellen Funktionen nur 2x2-Submatrix notwendig, da diese 
                                                                // Operationen lediglich auf Raum-Koordinaten anwenden
        private double[]	m=new double[2];					// multipliers for x and y coordinates, if T=I
        private MVCoordSys.mvCSStyle[]	style = new MVCoordSys.mvCSStyle[2];	// styles for each scale

        /// <summary>
        /// constructor
        /// </summary>
        public MVTrafo()
        {
            init();
        }

        /// <summary>
        /// Set trafo to identity
        /// </summary>
        public void init()
        {
            for(int i=0; i<4; i++)
            {
                for(int j=0; j<4; j++)
                {
                    T[i,j] = (i==j) ? 1.0 : 0.0;                // 1-Einheits-Matrix in 4-D
                }
            }

		    // With identity T, unit multipliers and linear scales, realToScreen returns pt
		    // unchanged apart from the float cast.
		    m[0] = m[1] = 1.0;
            style[0]   = style[1]   = MVCoordSys.mvCSStyle.LINEAR;
        }

        /// <summary>
        /// Set trafo elements for scale function
        /// </summary>
        /// <param name="f">new values for m</param>
        public void setScale(double[] f)
        {
            // f must hold at least two values; only the first two are copied.
            m[0] = f[0];
            m[1] = f[1];
        }
    

        /// <summary>
        /// Set entries of trafo matrix
        /// </summary>
        /// <param name="X">trafo values
        ///   <para>   [ TX00   TX01   TX02   TX03 ]</para>
        ///   <para>   [ TX10   TX11   TX12   TX13 ]</para>
        ///   <para>   [ TX20   TX21   TX22   TX23 ]</para>
        ///   <para>   [ TX30   TX31   TX32   TX33 ] </para></param>
        public void setTrafo(double[,] X)
        {
            // X must be at least 4x4. The values are copied, so later changes to X do not affect
            // T.
            for (int i=0;i<4;++i) 
            {
                for (int k=0;k<4;++k) 
                {
                    T[i,k] = X[i,k];
                }
            }
        }


        /// <summary>
        /// Set scale transformation type
        /// </summary>
        /// <param name="xs">new x MVCoordSys.mvCSStyle</param>
        /// <param name="ys">new y MVCoordSys.mvCSStyle</param>
        public void setScaleType(MVCoordSys.mvCSStyle xs, MVCoordSys.mvCSStyle ys)
        {
            style[0] = xs; style[1] = ys;
        }

        /// <summary>
        /// Convert real to screen coordinates 
        /// (using internal transformation matrix and style).
		/// (Wird für jeden einzelnen Punktwert aufgerufen, daher keine callocs in real-i-Hilfs-Variable, sondern explizite Zuweisung)
        /// </summary>
        /// <param name="pt">input real x,y pair (array must already be allocated)</param>
        /// <param name="scpt">output screen x,y pair (array must already be allocated)</param>
        public void realToScreen(double [] pt, float[] scpt)
        {
            // pt and scpt need at least two elements. Only T[0,0], T[0,3], T[1,1] and T[1,3] are
            // used: screen x = T[0,0]*x + T[0,3]. Example: T[0,0]=2, T[0,3]=10, x=3 gives 16.
            double [] real = new double[2]; 

            // linear convert log input into linear value
            real[0] = (style[0] == MVCoordSys.mvCSStyle.LOGARITHM) ? System.Math.Log10(pt[0]) : pt[0];
		    // With LOGARITHM style the value is first replaced by its base-10 logarithm, so 100
		    // becomes 2. Zero gives -Infinity and negative input gives NaN.
		    real[1] = (style[1] == MVCoordSys.mvCSStyle.LOGARITHM) ? System.Math.Log10(pt[1]) : pt[1];

            // convert real to screen coordinates
            scpt[0] = (float)(T[0,0] * real[0] + T[0,3]);
            scpt[1] = (float)(T[1,1] * real[1] + T[1,3]);
        }
    }
}
