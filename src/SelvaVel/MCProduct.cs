//// testMCA - ein Mathematik Computer Algebra System
////
//// Product-Ausdrücke: Product(a,k,k0,n)= a(k=k0)*a(k=k0+1)*...*a(k=n-1)*a(k=n)
//// Keine Vereinfachung des Produktausdrucks selbst durch dessen Zusammenfassung.
//// Matrizen können nicht zusammengefasst werden!
//// Falls nicht Unendlich, wird der Produktausdruck ausmultipliziert.
//// Falls doch Unendlich, siehe unten.
////
//// Die Berechnung wird beim symbolischen Ansatz je nach Optionswert ausmultipliziert oder wenigstens die Grenzen vereinfacht.
//// Im numerischen Ansatz wird die Produktbildung immer durchgeführt.


using System;



namespace SelvaVel
{
    public class MCProduct
    {
        private const double Const_delta_x_inGammaArray     =  0.005;
        private const double Const_start_x_inGammaArray     =  0.995;
             
        private const double Const_leftExtended_Gamma       =  1.00291091877594 ;       ///< Wertetabelle Gammafunktion: Wert für x=0.995
        private const double Const_rightExtended_Gamma      =  1.00212422792727 ;       ///< Wertetabelle Gammafunktion: Wert für x=2.005
        
        /** ***********************************************************************************************
         * Stützstellen der Gammafunktion für x = 0.995 + i*0.005, i = 0..202 (x von 0.995 bis 2.005)
         */
                                               
        public enum MCProductError : int
        {
            ERROR_RESULT_UNDEFINED = -1,
            NO_ERROR = 0,
            ERROR_NR_NOT_REAL = 1,
        }

        static double[] gammaFctArray = new double[]{
   Const_leftExtended_Gamma,
   1.00000000000000,
   0.997138535251018,
   0.994325851191506,
   0.991561288848971,
   0.988844203263914,
   0.986173963148254,
   0.983549950553824,
   0.980971560550586,
   0.978438200914245,
   0.975949291822951,
   0.973504265562776,
   0.971102566241670,
   0.968743649511639,
   0.966426982298840,
   0.964152042541367,
   0.961918318934445,
   0.959725310682823,
   0.957572527260101,
   0.955459488174802,
   0.953385722742933,
   0.951350769866873,
   0.949354177820344,
   0.947395504039302,
   0.945474314918552,
   0.943590185613904,
   0.941742699849702,
   0.939931449731559,
   0.938156035564134,
   0.936416065673800,
   0.934711156236046,
   0.933040931107482,
   0.931405021662285,
   0.929803066632981,
   0.928234711955401,
   0.926699610617716,
   0.925197422513402,
   0.923727814298037,
   0.922290459249812,
   0.920885037133640,
   0.919511234068763,
   0.918168742399761,
   0.916857260570844,
   0.915576493003359,
   0.914326149976395,
   0.913105947510412,
   0.911915607253799,
   0.910754856372290,
   0.909623427441132,
   0.908521058339960,
   0.907447492150277,
   0.906402477055477,
   0.905385766243338,
   0.904397117810918,
   0.903436294671782,
   0.902503064465507,
   0.901597199469387,
   0.900718476512295,
   0.899866676890623,
   0.899041586286269,
   0.898242994686588,
   0.897470696306277,
   0.896724489511134,
   0.896004176743632,
   0.895309564450273,
   0.894640463010675,
   0.893996686668331,
   0.893378053463013,
   0.892784385164772,
   0.892215507209485,
   0.891671248635925,
   0.891151442024301,
   0.890655923436230,
   0.890184532356118,
   0.889737111633898,
   0.889313507429102,
   0.888913569156225,
   0.888537149431357,
   0.888184104020040,
   0.887854291786330,
   0.887547574643033,
   0.887263817503076,
   0.887002888231992,
   0.886764657601501,
   0.886548999244138,
   0.886355789608922,
   0.886184907918032,
   0.886036236124469,
   0.885909658870675,
   0.885805063448092,
   0.885722339757638,
   0.885661380271072,
   0.885622079993236,
   0.885604336425144,
   0.885608049527905,
   0.885633121687460,
   0.885679457680112,
   0.885746964638824,
   0.885835552020285,
   0.885945131572707,
   0.886075617304353,
   0.886226925452758,
   0.886398974454656,
   0.886591684916571,
   0.886804979586069,
   0.887038783323661,
   0.887293023075327,
   0.887567627845664,
   0.887862528671630,
   0.888177658596888,
   0.888512952646711,
   0.888868347803466,
   0.889243782982644,
   0.889639199009425,
   0.890054538595778,
   0.890489746318076,
   0.890944768595217,
   0.891419553667241,
   0.891914051574425,
   0.892428214136867,
   0.892961994934520,
   0.893515349287690,
   0.894088234237976,
   0.894680608529649,
   0.895292432591456,
   0.895923668518844,
   0.896574280056598,
   0.897244232581872,
   0.897933493087627,
   0.898642030166443,
   0.899369813994717,
   0.900116816317231,
   0.900883010432083,
   0.901668371175973,
   0.902472874909846,
   0.903296499504866,
   0.904139224328742,
   0.905001030232371,
   0.905881899536812,
   0.906781816020575,
   0.907700764907225,
   0.908638732853290,
   0.909595707936470,
   0.910571679644141,
   0.911566638862146,
   0.912580577863881,
   0.913613490299644,
   0.914665371186272,
   0.915736216897042,
   0.916826025151838,
   0.917934795007575,
   0.919062526848883,
   0.920209222379042,
   0.921374884611161,
   0.922559517859601,
   0.923763127731639,
   0.924985721119362,
   0.926227306191800,
   0.927487892387275,
   0.928767490405981,
   0.930066112202786,
   0.931383770980242,
   0.932720481181813,
   0.934076258485313,
   0.935451119796548,
   0.936845083243164,
   0.938258168168689,
   0.939690395126780,
   0.941141785875658,
   0.942612363372737,
   0.944102151769438,
   0.945611176406195,
   0.947139463807635,
   0.948687041677947,
   0.950253938896424,
   0.951840185513178,
   0.953445812745034,
   0.955070852971592,
   0.956715339731455,
   0.958379307718622,
   0.960062792779053,
   0.961765831907386,
   0.963488463243819,
   0.965230726071147,
   0.966992660811957,
   0.968774309025973,
   0.970575713407559,
   0.972396917783365,
   0.974237967110127,
   0.976098907472605,
   0.977979786081680,
   0.979880651272579,
   0.981801552503253,
   0.983742540352885,
   0.985703666520549,
   0.987684983823990,
   0.989686546198558,
   0.991708408696259,
   0.993750627484952,
   0.995813259847665,
   0.997896364182059,
   1.000000000000000,        //// Wert x=2.000
   Const_rightExtended_Gamma                                 //// Wert x=2.005 Erweiterung im Spline-Wertebereich  
                                    };

        /** ***********************************************************************************************
         * Wertetabelle n! für n=0..40
         */
        
        static double[] factorialFctArray = new double[]{
        1.0, //// 0!
        1.0,          //// 1!
        2.0,         //// 2!
        6.0,        //// 3!
        24.0,         //// 4!
        120.0,         //// 5!
        720.0,          //// 6!
        5040.0,          //// 7!
        40320.0,          //// 8!
        362880.0,          //// 9!
        3628800.0,         //// 10!
        39916800.0,          //// 11!
        479001600.0,          //// 12!
        6227020800.0,         //// 13!
        87178291200.0,          //// 14!
        1307674368000.0,          //// 15!
        20922789888000.0,         //// 16!
        355687428096000.0,          //// 17!
        6402373705728000.0,          //// 18!
        121645100408832000.0,          //// 19!
        2432902008176640000.0,         //// 20!
        5.109094217170944E019,          //// 21!
        1.12400072777761E021,          //// 22!
        2.58520167388850E022,          //// 23!
        6.20448401733239E023,          //// 24!
        1.55112100433310E025,          //// 25!
        4.03291461126606E026,          //// 26!
        1.08888694504184E028,          //// 27!
        3.04888344611714E029,          //// 28!
        8.84176199373970E030,          //// 29!
        2.65252859812191E032,          //// 30!
        8.22283865417792E033,          //// 31!
        2.63130836933694E035,          //// 32!
        8.68331761881189E036,          //// 33!
        2.95232799039604E038,          //// 34!
        1.03331479663861E040,          //// 35!
        3.71993326789901E041,          //// 36!
        1.37637530912263E043,          //// 37!
        5.23022617466601E044,          //// 38!
        2.03978820811974E046,          //// 39!
        8.15915283247898E047           //// 40!
        };

        /** ***********************************************************************************************
         * Binomialkoeffizient:
         *              n!
         * (n über k) = ---------
         *               k! (n-k)!
         *              
         * Die explizite Berechnung über Fakultäten ist ineffizient und führt schnell zu sehr großen Zwischenergebnissen.
         * Stattdessen wird schrittweise gerechnet:
         * 
         * (n über k) = n/1 * (n-1)/2 * ... * (n-k+1)/k
         *          
         * In der Implementierung wird die Symmetrie-Eigenschaft (n über k) = (n über n-k) ausgenutzt, falls n ganzzahlig,
         * nicht negativ und nicht kleiner als k ist: es wird mit dem kleineren Wert aus k und (n-k) gerechnet.
         *
         * \param n ist der obere Wert des Binomialkoeffizienten.
         * \param k ist der untere Wert des Binomialkoeffizienten.
         * \return der Binomialkoeffizient.
         * \throws Exception Wenn k negativ ist oder selbst nicht ganzzahlig ist. 
         */

        public static double nOverk(double n, double k)
        {            
          double res = 1.0;
          double isganz;

          if (k < 0)
            throw new Exception("In der Berechnung von n über k bzw. des Binomialkoeffizienten ist k=[" + MCExpression.getValueString(k) + "]. " +
                                "Eine Berechnung mit (negativem) k < 0.0 ist nicht möglich.");
        
          if (!MCScalar.isGanzZahl(k) )
            throw new Exception("In der Berechnung von n über k bzw. des Binomialkoeffizienten ist k=[" + MCExpression.getValueString(k) + "]. " +
                                "Eine Berechnung mit einem nicht-ganzzahligem k ist nicht möglich.");

          // The symmetry (n over k)=(n over n-k) is used only for a non-negative integer n with
          // n>=k. Otherwise the loop runs k times, which also gives generalised coefficients for a
          // real or negative n. Example: (10 over 8) runs 2 steps: 10/1*9/2=45.
          if (MCScalar.isGanzZahl(n) && n >= 0 && n >= k)
            isganz = Math.Min(k, (n - k));
          else
            isganz = k;

          // Each step multiplies before it divides, so after step i the value is (n over i+1). For
          // integer n it stays close to an integer. k=0 skips the loop and gives 1.
          for (double i = 0; i < isganz; i++)
          {
              // Example for n=-1 and k=3: (-1)(-2)(-3)/6 = -1.
              res *= (double) (n - i);
              res /= (double) (i + 1);
          }

          return res;
        }

        /** ***********************************************************************************************
         *  Stirlingsche Approximationsformel für die Fakultätsberechnung.
         *  n! = Sqr(2 pi*n)* (n/e)^n * (1 + 1/(12*n) + 1/(288*n*n) + ...
         *  Siehe z.B. http://de.wikipedia.org/wiki/Stirling-Formel
         *  
         *  \param  n - Input für den die Fakultät berechnet werden soll.
         *  \return die Approximationswerte.
         */
        
        private static double stirlingsFactorial( double n )
        {
            double result;       
            // The Stirling series uses its first correction terms 1/(12n) and 1/(288n²). n/e is
            // raised to the power n before scaling, so the result overflows to +infinity for very
            // large n. With n=0 it divides by zero.
            result = Math.Pow(n/Math.E,n) * Math.Sqrt(2.0*Math.PI*n) * (1.0 + 1.0/(12.0*n) + 1.0/(288.0*n*n));       
            return result;
        }

        /** ***********************************************************************************************
         * Wrapper Funktion für die @sa factorial mit einem MCScalar als Argument.
         *
         * \return der Fehlercode; result enthält das Ergebnis.
         */
      
        public static MCProductError factorial(out MCScalar result, MCScalar mcSc )
        {
            MCProductError error = MCProductError.NO_ERROR;
            // The result is always allocated, even on error, so callers get a non-null out value.
            // For a non-real argument it keeps the value 0.0.
            result = new MCScalar(0.0);

            if (!mcSc.isReal() )
                return MCProductError.ERROR_NR_NOT_REAL;

            result.d_value = factorial( mcSc.d_value );
          
            return error;
        }
      
        /** ***********************************************************************************************
         * Berechnet die Fakultät von n.
         * n! = Gamma(n+1)
         *  
         * Falls n ganzzahlig ist wird die Fakultät aus der Wertetabelle genommen oder darüber hinaus (n >= 30) die Stirlingsche Approximationsformel genutzt.
         * Für ganzzahlige negative n wird +Unendlich geliefert.
         * Falls n nicht ganzzahlig ist wird die Gamma-Funktion für n+1 aufgerufen.
         *  
         * \param  n - der Wert für dessen Fakultät berechnet werden soll.
         * \return der Wert der Fakultätsberechnung.
         * 
         */
        
        public static double factorial(double n)
        {
            double result;
            
            // 0! and 1! are answered early. Any other value goes through the integer test.
            if((n==0.0)||(n==1.0)) return 1.0;
            
            if( MCScalar.isGanzZahl( n ) )
            {     
              // Negative integers are poles of Gamma(n+1), so +infinity is returned.
              if (n < 0.0 )
                return double.PositiveInfinity;
                 
              // From 30 on, the Stirling series is used even though the table reaches 40!. So
              // table cells 30..40 are never read from this method.
              if(n >= 30) 
                return stirlingsFactorial(n);

              ///< n ist hinreichend klein, um die Fakultät aus der Wertetabelle zu nehmen. 
            
              if(n < factorialFctArray.Length)
                return factorialFctArray[(int)n];
  
              // This extends the table by multiplication. It is only reached for integer n between
              // the table length and 30.
              result = factorialFctArray[factorialFctArray.Length-1];
              for(int faCounter=factorialFctArray.Length;faCounter<=n;faCounter++)
                     result *= (double)faCounter;
           
             } else       ///< nicht ganzzahliges n: n! = Gamma(n+1)
                   result = gammaFct(n+1.0);

            return (result);
        }

        /** ***********************************************************************************************
         * Wrapper Funktion für die @sa gammaFct mit einem MCScalar als Argument.
         *  
         * \return der Fehlercode; result enthält das Ergebnis.
         * \throws Exception wenn die Gammafunktion nicht berechnet werden kann.
         */
      
        public static MCProductError gammaFct(out MCScalar result, MCScalar mcSc)
        {
            MCProductError error = MCProductError.NO_ERROR;
            // As in factorial: the result is always allocated, and stays 0.0 when the argument is
            // not real.
            result = new MCScalar(0.0);
            
            if (!mcSc.isReal() )
                return MCProductError.ERROR_NR_NOT_REAL;

            result.d_value = gammaFct(mcSc.d_value);
          
            return error;
        }
      
        /** ***********************************************************************************************
         * \brief Berechnet die Funktion Gamma(x).
         *
         * Die Funktionsweise geht folgendermaßen:
         *    1. Fall: x >= 31.0
         *                 berechne (x-1.0)! näherungsweise mit der Stirlingschen Approximationsformel
         *    2. Fall: x ist ganzzahlig:
         *                 x < 1 liefert +Unendlich
         *                 sonst berechne direkt die Fakultät von (x-1).
         *    3. sonst (Fall x ist nicht ganzzahlig):      
         *                 x aus Intervall ]-inf, 1.0[ verschiebe in Intervall [1.0 2.0[
         *                 x aus Intervall ]2.0, 31.0[ verschiebe in Intervall [1.0 2.0[ - die Skalierung kommt nachher durch einmultiplizieren in result
         *                 berechne den mit dem kubischen Hermite-Spline approximierten Wert aus der Stützstellentabelle gammaFctArray
         *                 mit h=0.005 und skaliere entsprechend
         *  \param  x - der Wert für den die Gamma-Funktion berechnet werden soll.
         *  \return der Wert der Gamma-Funktion.
         * \throws Exception bei einem Berechnungsfehler in der Gamma-Funktion.
         */
      
        public static double gammaFct(double x)
        {
            double  result  = 1.0,
                    temp,
                    tempT;
            
            // For x>=31 Stirling is used directly for (x-1)!. This also covers integer x there, so
            // the factorial table is never reached from this branch.
            if(x >= 31.0)
            {            
                  ///< x ist hinreichend groß um stattdessen Stirlings Approximationsformel zu bemühen.
                  temp = stirlingsFactorial(x-1.0);
                  return temp;             
            }

            // For integer x the factorial of x-1 is used. Zero and negative integers are poles and
            // give +infinity.
            if(MCScalar.isGanzZahl(x))
            {
                    if(x < 1.0)
                      return double.PositiveInfinity;
                  ///< gamma(x) muss bei ganzzahligen x gleich der Fakultät von (x-1) sein - vergl. n! = gamma(n+1)
                temp = factorial(x-1.0);
                return temp;
            }
            
            // Gamma(x)=Gamma(x+1)/x is applied until x reaches [1,2). Example: x=-0.5 gives
            // result=(-0.5)*0.5, and then Gamma(-0.5)=Gamma(1.5)/(-0.25).
            if(x < 1.0)
            {
                do
                {
                    result *= x;
                } while((x = (x+1.0))<1.0);
                // The product of the shifted arguments is a divisor, so it is inverted once at the
                // end. A non-integer x never hits zero, so this division is defined.
                result =  1.0/result;
            } else if(x > 2.0)
            {
                // Gamma(x)=(x-1)*Gamma(x-1) is applied until x is at most 2. Example: x=3.5
                // multiplies by 2.5 and 1.5 and ends with x=1.5.
                do
                {
                    result *= (x-1.0);
                } while((x = (x-1.0))>2.0);
            } 
            
            // After shifting, x must lie in [1,2]. Because of floating point, rounding in the
            // repeated +1/-1 steps could land just outside this range.
            if(x < 1.0 || x > 2.0)
                  throw new Exception("Berechnungsfehler in Gamma-Funktion! Argument x=[" + MCExpression.getValueString(x) + "] " +
                                      "und daher nicht im Intervall [1.0, 2.0].");
                            
            // Index of the table cell at or left of x. Example: x=1.5 gives (1.5-0.995)/0.005=101,
            // so cells 101 and 102 (x=1.5 and x=1.505) bracket it.
            int xx  = (int)Math.Truncate((x - Const_start_x_inGammaArray) / Const_delta_x_inGammaArray);          ///< Index für den Spline-Array-Zugriff
            // The spline needs cells xx-1 through xx+2, so xx must be at least 1 and at most
            // Length-2. The extra table cells for x=0.995 and x=2.005 exist only to supply these
            // neighbours at the ends of [1,2].
            if(xx < 1 || xx > gammaFctArray.Length-2)
                  throw new Exception("Berechnungsfehler in Gamma-Funktion! Argument x=[" + MCExpression.getValueString(x) + "] " +
                                      "liefert einen Index=[" + xx.ToString() + "] und ist daher nicht im Intervall zulässiger Werte. ");

            // Fraction of the step between cell xx and xx+1, normally in [0,1). Example: x=1.5025
            // with xx=101 gives t=0.5.
            tempT = (x - (Const_start_x_inGammaArray + ((double)xx * Const_delta_x_inGammaArray))) / Const_delta_x_inGammaArray;          

            // The tangents are central differences of the neighbouring cells, halved. They are
            // taken per step of 0.005 and not divided by h, which matches a t that is measured in
            // steps.
            temp =  MCSplineHermite.compute(new double[] {  gammaFctArray[xx],
                                                            gammaFctArray[xx+1],
                                                            (gammaFctArray[xx+1]-gammaFctArray[xx-1])/2.0,
                                                            (gammaFctArray[xx+2]-gammaFctArray[xx])/2.0
                                                         },
                                                    tempT);
            
            // The factor result collected while shifting x into [1,2] is applied here. Example:
            // Gamma(3.5)=2.5*1.5*Gamma(1.5).
            return temp*result;
        }

        /** **************************************************************************************************
         * @brief Numerische Berechnung des Produkts.
         * @param mcExpressionEval: Haupteval-Objekt mit Kontext, um die Hauptfunktion nochmal auswerten zu können.
         * @param param umfasst alle zur Produktberechnung notwendigen Parameter, insbesondere den Ausdruck an dem das Produkt gebildet wird.
         * @return MCProductError ist Fehlercode der Produktberechnung.
         * @throws Exception bei fehlerhaften Grenzen oder Ergebnistypen.
         * 
        */
       
        public static MCProductError product(MCExpressionEval mcExpressionEval, MCProductParameters param)
        {              
            MCProductError error = MCProductError.ERROR_RESULT_UNDEFINED;

            // Without bounds a numeric method cannot produce a value.
            if(!param.isBestimmt && param.hasNumericMethod()) 
                 throw new Exception("Fehler in Produkt-Berechnung!\r\n" + 
                                     "Der \"Wert\" des Produkts soll ohne Angabe von Grenzen berechnet werden!");
               
            if(param.isBestimmt)
            {  
              /// <remarks>
              /// Prüfung der Vorgabe von unteren und oberen Grenzen für die Ausdrücke vom Typ Product(y,k,k0,n):
              /// wenn k0=-inf und n=inf dann limitiertes Maximum der Produktausdrücke      numerische Berechnungen k0=-max,n=max
              /// wenn k0 o. n = -inf/inf dann bis zum angegebenen Maximum                   numerische Berechnungen  
              /// </remarks>
 
              if(!(param.k0.isReal() && param.n.isReal()))
                      throw new Exception("Fehler in den Grenzen der Produkt-Berechnung!\r\n" + 
                                          "Untere oder obere Grenze ist nicht reell.");
              
              // A lower bound of +infinity or an upper bound of -infinity leaves no range to
              // iterate.
              if(double.IsPositiveInfinity(param.k0.d_value))
                      throw new Exception("Fehler in den Grenzen der Produkt-Berechnung!\r\n" + 
                                          "Untere Grenze k0=[" + MCExpression.getValueString(param.k0.d_value) + "].");              

              if(double.IsNegativeInfinity(param.n.d_value))
                      throw new Exception("Fehler in den Grenzen der Produkt-Berechnung!\r\n" + 
                                          "Obere Grenze n=[" + MCExpression.getValueString(param.n.d_value) + "].");              
          
              // An infinite bound is replaced by ±evalMaxStepsIfInfinity. Example: k0=-inf, n=3
              // with 100 steps iterates from -100 to 3, unless the loop cap below stops it
              // earlier.
              double outlowvalue = double.IsNegativeInfinity(param.k0.d_value) ? -(param.evalMaxStepsIfInfinity-0.0) : param.k0.d_value;
              double upvalue = double.IsPositiveInfinity(param.n.d_value) ? (param.evalMaxStepsIfInfinity-0.0) : param.n.d_value;

              if (!(MCScalar.isGanzZahl(outlowvalue) && MCScalar.isGanzZahl(upvalue)))
                      throw new Exception("Fehler in den Grenzen der Produkt-Berechnung!\r\n" + 
                                          "Untere Grenze k0=[" + MCExpression.getValueString(outlowvalue) + "] und/oder\r\n" +
                                          "obere Grenze n=["   + MCExpression.getValueString(upvalue) + "]\r\nsind keine ganzen Zahlen!");

              // Once the infinite bounds are clamped, k0 can exceed n. Example: k0=200, n=+inf
              // with 100 steps gives 200>100.
              if(outlowvalue > upvalue)
                      throw new Exception("Fehler in den Grenzen der Produkt-Berechnung!: (k0>n)\r\n" + 
                                          "\nUntere Grenze k0=[" + MCExpression.getValueString(outlowvalue) + "] größer als\r\n" +
                                          "obere Grenze n=["   + MCExpression.getValueString(upvalue) + "].\r\n" + 
                                          "\nEvtl. wurden sie aber per Einstellungen begrenzt, falls ursprünglich Unendlich angegeben.");
                
              // The index variable is replaced by an intermediate scalar while the function is
              // evaluated. The finally block swaps it back even when evaluation throws.
              MCScalar originalScalar = param.k;
              MCScalar intermediateScalar = new MCScalar(originalScalar.name,0.0,MCScalar.MCScalarType.INTERMEDIATE);
              mcExpressionEval.exchangeScalars( originalScalar, intermediateScalar );
            
              // The result stays null until the loop finishes without an exception.
              param.result = null;
              
              try
              { 
                  double limit;
    
                  MCSymTab evalResultTemp;
                  MCSymTab evalResult = new MCSymTab();
                  
                  evalResult.id = MCSymTab.MCExprId.MCUndef;
                  
                  // This is the cap on loop passes. An infinite side adds evalMaxStepsIfInfinity,
                  // and two infinite sides set it to twice that. A range that contains zero gets
                  // one extra pass for k=0.
                  int evalMaxCount = param.evalMaxStepsIfLimited;

                  if(double.IsNegativeInfinity(param.k0.d_value) && double.IsPositiveInfinity(param.n.d_value))       ///< beide Grenzen unendlich 
                        evalMaxCount = 2 * param.evalMaxStepsIfInfinity;
                  else
                    if(double.IsNegativeInfinity(param.k0.d_value) || double.IsPositiveInfinity(param.n.d_value))      ///< nur einer unendlich
                        evalMaxCount += param.evalMaxStepsIfInfinity;
              
                  if(outlowvalue <= 0.0 && upvalue >= 0.0)  ///< die Null liegt im Bereich der Schleife
                        evalMaxCount++;
                  
                  // The counter starts at 1 and is pre-incremented at the end of each pass. With a
                  // cap of N, exactly N terms are multiplied before the break.
                  int conterMaxEval = 1;

                  for(limit =    outlowvalue 
                      ; limit <= upvalue     
                      ; limit++)
                  {
                    intermediateScalar.d_value = limit;
                
                    evalResultTemp = mcExpressionEval.eval(param.mcFct.fctStr, param.level+1);     ///< übergeordneter Eval-Aufruf - der Term für den das Produkt gebildet werden soll

                    if(evalResultTemp.isScalar())
                    {                    
                      // The accumulator starts as undefined and only ever becomes a scalar, so
                      // this matrix check can only fire if that rule changes.
                      if(evalResult.isMatrix())
                        throw new Exception("In der numerischen Berechnung des Produkts mit der Funktion " +
                                            "fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr) + "] ergab sich nicht eindeutig eine Matrix oder " +
                                            "ein Skalar als Ergebnis!");

                      if(evalResult.id == MCSymTab.MCExprId.MCUndef)
                      {
                       evalResult.id = MCSymTab.MCExprId.MCScalar;                      
                       // The first term takes the place of the accumulator. Multiplication starts
                       // only from the second term, so no neutral element 1 is needed.
                       evalResult.mcScalar = evalResultTemp.mcScalar;
                      } else if(evalResult.isScalar())
                      {
                       evalResult.mcScalar *= evalResultTemp.mcScalar;
                      } else
                       throw new Exception("In der numerischen Berechnung des Produkts mit der Funktion " +
                                           "fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr) + "] ergab sich zwischenzeitlich ein undefiniertes " +
                                            "Ergebnis - weder eine Matrix noch ein Skalar (id=[" + evalResult.id.ToString() + "])!");

                    }  else if(evalResultTemp.isMatrix())
                      throw new Exception("In der numerischen Berechnung des Produkts [Product(" +
                                          MCExpression.limitedOnEPSL(param.mcFct.fctStr) + ")] ergab sich eine Matrix als Ergebnis!\r\n" +
                                          "\nMatrizenmultiplikationen können nicht mit einem Produkt zusammengefasst werden!");
                    else
                      throw new Exception("In der numerischen Berechnung des Produkts mit der Funktion " +
                                          "fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr) + "] ergab sich weder ein Skalar noch " +
                                          "eine Matrix als Ergebnis!");
                  
                    // If the range is empty no term is evaluated and the result stays
                    // ERROR_RESULT_UNDEFINED. With valid bounds the loop always runs at least
                    // once.
                    error = MCProductError.NO_ERROR;

                    if(++conterMaxEval > evalMaxCount) break;         ///< Begrenzung der Schleifendurchläufe
                  }

                  param.result = evalResult;
              }
              finally
              {
                 mcExpressionEval.exchangeScalars(intermediateScalar, originalScalar);
              }
            }  

            return error;
        }

        /** ***********************************************************************************************
         * @brief Symbolische Berechnung des Produkts.
         * Je nach Optionen wird das Produkt ausmultipliziert, sonst werden über productPureSimplify nur Ausdruck und Grenzen vereinfacht.
         * @param mcExpressionSimplify Vereinfachungsobjekt für den Ausdruck an dem das Produkt gebildet wird.
         * @param param umfasst alle zur Produktberechnung notwendigen Parameter, insbesondere den Ausdruck an dem das Produkt gebildet wird.
         * @return MCProductError ist Fehlercode der Produktberechnung.
         * @throws Exception bei fehlerhaften Grenzen oder Ergebnistypen.
         * 
         */
      
        public static MCProductError productSymbolic(MCExpressionSimplify mcExpressionSimplify, MCProductParameters param)
        {              
            MCProductError error = MCProductError.ERROR_RESULT_UNDEFINED;

            if(param.isBestimmt) 
            {                
              // The product is expanded only when the option for this kind of bound is set.
              // Otherwise only the expression and bounds are simplified.
              if(((double.IsNegativeInfinity(param.k0.d_value) || double.IsPositiveInfinity(param.n.d_value)) && (param.expandIfInfinity)) ||       ///< einer oder beide unendlich
                 ((!double.IsNegativeInfinity(param.k0.d_value) && !double.IsPositiveInfinity(param.n.d_value)) && (param.expandIfLimited))
                 )
              {
                //// <remarks>
                //// Prüfung der Vorgabe von unteren und oberen Grenzen für die Ausdrücke vom Typ Product(y,k,k0,n):
                //// wenn k0=-inf und n=inf dann limitiertes Maximum der Produktausdrücke      symbolische Berechnungen k0=-max,n=max
                //// wenn k0 o. n = -inf/inf dann bis zum angegebenen Maximum                   symbolische Berechnungen
                //// </remarks>

                  if(!(param.k0.isReal() && param.n.isReal()))
                          throw new Exception("Fehler in den Grenzen der Produkt-Berechnung!\r\n" + 
                                          "Untere oder obere Grenze ist nicht reell.");
                  
                  if(double.IsPositiveInfinity(param.k0.d_value))
                          throw new Exception("Fehler in den Grenzen der Produkt-Berechnung!\r\n" + 
                                              "Untere Grenze k0=[" + MCExpression.getValueString(param.k0.d_value) + "].");              

                  if(double.IsNegativeInfinity(param.n.d_value))
                          throw new Exception("Fehler in den Grenzen der Produkt-Berechnung!\r\n" + 
                                              "Obere Grenze n=[" + MCExpression.getValueString(param.n.d_value) + "].");              
              
                  // As in the numeric case, infinite bounds are clamped to
                  // ±expandNrOfStepsIfInfinity.
                  double outlowvalue = double.IsNegativeInfinity(param.k0.d_value) ? -(param.expandNrOfStepsIfInfinity-0.0) : param.k0.d_value;
                  double upvalue = double.IsPositiveInfinity(param.n.d_value) ? (param.expandNrOfStepsIfInfinity-0.0) : param.n.d_value;

                  if (!(MCScalar.isGanzZahl(outlowvalue) && MCScalar.isGanzZahl(upvalue)))
                          throw new Exception("Fehler in den Grenzen der Produkt-Berechnung!\r\n" + 
                                              "Untere Grenze k0=[" + MCExpression.getValueString(outlowvalue) + "] und/oder\r\n" +
                                              "obere Grenze n=["   + MCExpression.getValueString(upvalue) + "]\r\nsind keine ganzen Zahlen!");

                  if(outlowvalue > upvalue)
                          throw new Exception("Fehler in den Grenzen der Produkt-Berechnung!: (k0>n)\r\n" + 
                                              "\nUntere Grenze k0=[" + MCExpression.getValueString(outlowvalue) + "] größer als\r\n" +
                                              "obere Grenze n=["   + MCExpression.getValueString(upvalue) + "].\r\n" + 
                                              "\nEvtl. wurden sie aber per Einstellungen begrenzt, falls ursprünglich Unendlich angegeben.");
                    
                  MCScalar originalScalar = param.k;
                  MCScalar intermediateScalar = new MCScalar(originalScalar.name,0.0,MCScalar.MCScalarType.INTERMEDIATE);
                  mcExpressionSimplify.exchangeScalars( originalScalar, intermediateScalar );
                
                  param.result = null;
                  
                  try
                  {
                      MCSymTab evalResultTemp;
                      MCSymTab evalResult = new MCSymTab();
                       
                      // For finite bounds, expandNrOfStepsThreshold serves both as the cap and as
                      // the size limit in the condition below.
                      int evalMaxCount = param.expandNrOfStepsThreshold;

                      if(double.IsNegativeInfinity(param.k0.d_value) && double.IsPositiveInfinity(param.n.d_value))       ///< beide Grenzen unendlich 
                            evalMaxCount = 2 * param.expandNrOfStepsIfInfinity;
                      else
                        if(double.IsNegativeInfinity(param.k0.d_value) || double.IsPositiveInfinity(param.n.d_value))      ///< nur einer unendlich
                            evalMaxCount += param.expandNrOfStepsIfInfinity;

                      if(outlowvalue <= 0.0 && upvalue >= 0.0)  ///< die Null liegt im Bereich der Schleife
                            evalMaxCount++;
                      
                      int conterMaxEval = 1;

                      // With finite bounds, expansion needs the span n-k0 to be below the cap.
                      // Larger ranges fall back to productPureSimplify, and the finally block
                      // still restores the scalar.
                      if(((double.IsNegativeInfinity(param.k0.d_value) || double.IsPositiveInfinity(param.n.d_value))            ///< einer oder beide unendlich
                          && param.expandIfInfinity) ||
                         (!double.IsNegativeInfinity(param.k0.d_value) && !double.IsPositiveInfinity(param.n.d_value) && (upvalue-outlowvalue) < evalMaxCount     ///< Anzahl der Schritte unterhalb der Schwelle
                          && param.expandIfLimited))
                       for(double limit =    outlowvalue 
                          ; limit <= upvalue     
                          ; limit++)
                       {
                        intermediateScalar.d_value = limit;

                        // The flag makes simplify substitute the current number for the index in
                        // place of keeping the symbol.
                        intermediateScalar.substituteFlag = true;   ///< den Skalar im Ausdruck durch seinen aktuellen Wert ersetzen
 
                        evalResultTemp = mcExpressionSimplify.simplify(param.mcFct.fctStr, param.level+1);     ///< übergeordneter Simplify-Aufruf - der Term für den das Produkt gebildet werden soll

                        if(evalResultTemp.isScalar())
                        {                    
                          if(evalResult.isMatrix())
                            throw new Exception("In der symbolischen Berechnung des Produkts mit der Funktion " +
                                                "fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr) + "] ergab sich nicht eindeutig eine Matrix oder " +
                                                "ein Skalar als Ergebnis!");
                    
                          // If the function contains matrix parts, the already simplified string
                          // is simplified again.
                          if(mcExpressionSimplify.containsMatrix(param.mcFct.fctStr))
                             evalResultTemp = mcExpressionSimplify.simplify(evalResultTemp.simplified_Str, param.level+1);         ///< simplify-Aufruf mit bereits vereinfachten Matrixteilausdruecken
                     
                          if(evalResult.id == MCSymTab.MCExprId.MCUndef)
                          {
                           evalResult.id = MCSymTab.MCExprId.MCScalar;                      
                           evalResult.mcScalar = evalResultTemp.mcScalar;
                           evalResult.mcScalar.str_value = evalResultTemp.simplified_Str;
                           evalResult.simplified_Str = evalResultTemp.simplified_Str;
                          } else if(evalResult.isScalar())
                          {
                            // The symbolic string and the numeric value are multiplied side by
                            // side. str_value is then set to the combined string so that the next
                            // pass multiplies onto it.
                            MCExpression.doOperation(out evalResult.simplified_Str,
                                                     MCExpression.MCExprSymbolicOp.MCOP_MUL, 
                                                     evalResult.mcScalar.str_value, 
                                                     evalResultTemp.simplified_Str);
       
                            evalResult.mcScalar *= evalResultTemp.mcScalar;
                            evalResult.mcScalar.str_value = evalResult.simplified_Str;
                          } else
                           throw new Exception("In der symbolischen Berechnung des Produkts mit der Funktion " +
                                               "fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr) + "] ergab sich zwischenzeitlich ein undefiniertes " +
                                                "Ergebnis - weder eine Matrix noch ein Skalar (id=[" + evalResult.id.ToString() + "])!");
      
                        }  else if(evalResultTemp.isMatrix())
                          throw new Exception("In der symbolischen Berechnung des Produkts [Product(" +
                                              MCExpression.limitedOnEPSL(param.mcFct.fctStr) + ")] ergab sich eine Matrix als Ergebnis!\r\n" +
                                              "\nMatrizenmultiplikationen können nicht mit einem Produkt zusammengefasst werden!");
                        else
                          throw new Exception("In der symbolischen Berechnung des Produkts mit der Funktion " +
                                              "fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr) + "] ergab sich weder ein Skalar noch " +
                                              "eine Matrix als Ergebnis!");
                      
                        error = MCProductError.NO_ERROR;
    
                        if(++conterMaxEval > evalMaxCount) break;               ///< Begrenzung der Schleifendurchläufe
                       }                                                       ///< end for wenn alles ausgerechnet werden kann
                      else                                                     ///< sonst vereinfache nur Ausdruck und Grenzen
                      {
                          // The early return skips assigning param.result, which
                          // productPureSimplify sets itself.
                          error = productPureSimplify(mcExpressionSimplify, param);
                          return error;
                      }

                      param.result = evalResult;
                  }
                  finally
                  {
                    mcExpressionSimplify.exchangeScalars(intermediateScalar, originalScalar);
                  }
              }
              else
              {
                    error = productPureSimplify(mcExpressionSimplify, param);
                    return error;
              }
            } else
               throw new Exception("Fehler in Produkt-Berechnung!\r\nEs soll ein Produkt ohne Angabe von Grenzen berechnet werden!" +
                                   "\r\n\nProduct( " +
                                   MCExpression.limitedOnEPSL(param.mcFct.fctStr) + " , " +
                                   param.k.name + " )");

            return error;
        }

        /** ***********************************************************************************************
         * Hilfsmethode zu productSymbolic: vereinfacht den Ausdruck und die Grenzen, ohne das Produkt auszumultiplizieren.
         *  
         * \return                      Fehlercode der Produktberechnung.
         * \throws Exception wenn der Ausdruck oder die Grenzen kein zulässiges Ergebnis liefern.
         */
      
        public static MCProductError productPureSimplify(MCExpressionSimplify mcExpressionSimplify, MCProductParameters param)
        {              
            // This builds the string "Product(f,k)[k0,n]" with its bounds simplified. A matrix
            // function keeps its unsimplified text, yet the result is still typed as a scalar.
            MCSymTab simplifyResult,
                     simplifyResultTemp = new MCSymTab();

            simplifyResult = mcExpressionSimplify.simplify(param.mcFct.fctStr, param.level+1);
            if(simplifyResult.isScalar())
            {
              simplifyResultTemp.id = MCSymTab.MCExprId.MCScalar;
              simplifyResultTemp.simplified_Str = "Product(" + simplifyResult.simplified_Str + ","
                                                             + param.k.name + ")";
            } else if(simplifyResult.isMatrix())
            {
              simplifyResultTemp.id = MCSymTab.MCExprId.MCScalar;
              simplifyResultTemp.simplified_Str = "Product(" + param.mcFct.fctStr + ","
                                                             + param.k.name + ")";
            } else
              throw new Exception("In der Berechnung des Produkts mit der Funktion " +
                                  "fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr) + "] ergab sich weder ein Skalar noch " +
                                  "eine Matrix als Ergebnis!");

            // Both bounds must simplify to a scalar. An infinite bound passes through as its
            // string value.
            simplifyResult = mcExpressionSimplify.simplify(param.k0.getStringValue(), param.level+1);
            if(!(simplifyResult.isScalar()))
              throw new Exception("In der Berechnung des Produkts mit der unteren Grenze " +
                                  "k0=[" + MCExpression.limitedOnEPSL(param.k0.getStringValue()) + "] ergab sich kein Skalar als Ergebnis!");
                              
            simplifyResultTemp.simplified_Str = simplifyResultTemp.simplified_Str + "[" + simplifyResult.simplified_Str + ",";

            simplifyResult = mcExpressionSimplify.simplify(param.n.getStringValue(), param.level+1);
            if(!(simplifyResult.isScalar()))
              throw new Exception("In der Berechnung des Produkts mit der oberen Grenze " +
                                  "n=[" + MCExpression.limitedOnEPSL(param.n.getStringValue()) + "] ergab sich kein Skalar als Ergebnis!");
            
            simplifyResultTemp.simplified_Str = simplifyResultTemp.simplified_Str + simplifyResult.simplified_Str + "]";
            simplifyResultTemp.mcScalar = new MCScalar(string.Empty, simplifyResultTemp.simplified_Str);

            MCProductError error = MCProductError.NO_ERROR;
            param.result = simplifyResultTemp;
            
            return error;
        }


    }
}
