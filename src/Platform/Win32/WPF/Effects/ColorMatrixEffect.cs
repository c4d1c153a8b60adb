/*
 * Hosts a compiled WPF pixel shader and feeds it one sampler input plus four Point4D rows. Each
 * row is a dependency property tied to a float constant register, c0 to c3. Setting a row
 * therefore pushes its four values to the shader at once. The row defaults together form the 4×4
 * identity matrix. The constructor loads the shader from an assembly resource, then pushes every
 * property once so the registers hold the current values from the start.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;

namespace Quaratia.Platform.Win32.WPF.Effects
{
    internal class ColorMatrixEffect : ShaderEffect
    {
        /// <summary>
        /// Registers Input as sampler register s0, the texture the shader reads pixels from.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(ColorMatrixEffect), 0);
        /// <summary>
        /// PixelShaderConstantCallback(0) copies the value into register c0 on each change; Row2 to
        /// Row4 use c1 to c3 the same way. The default (1,0,0,0) is the identity's first row.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]        public static readonly DependencyProperty Row1Property = DependencyProperty.Register("Row1", typeof(Point4D), typeof(ColorMatrixEffect), new UIPropertyMetadata(new Point4D(1, 0, 0, 0), ShaderEffect.PixelShaderConstantCallback(0)));
        [System.Runtime.InteropServices.ComVisible(true)]        public static readonly DependencyProperty Row2Property = DependencyProperty.Register("Row2", typeof(Point4D), typeof(ColorMatrixEffect), new UIPropertyMetadata(new Point4D(0, 1, 0, 0), ShaderEffect.PixelShaderConstantCallback(1)));
        [System.Runtime.InteropServices.ComVisible(true)]        public static readonly DependencyProperty Row3Property = DependencyProperty.Register("Row3", typeof(Point4D), typeof(ColorMatrixEffect), new UIPropertyMetadata(new Point4D(0, 0, 1, 0), ShaderEffect.PixelShaderConstantCallback(2)));
        [System.Runtime.InteropServices.ComVisible(true)]        public static readonly DependencyProperty Row4Property = DependencyProperty.Register("Row4", typeof(Point4D), typeof(ColorMatrixEffect), new UIPropertyMetadata(new Point4D(0, 0, 0, 1), ShaderEffect.PixelShaderConstantCallback(3)));

        public ColorMatrixEffect()
        {
            PixelShader pixelShader = new PixelShader();

            // Relative pack URI into this assembly; the compiled shader must be a resource there
            // (Platform/Win32/WPF/Effects/ColorMatrix.ps), or loading the shader fails.
            pixelShader.UriSource = new Uri("/Quaratia;component/platform/win32/wpf/effects/colormatrix.ps", UriKind.Relative);

            // The shader must be assigned before the UpdateShaderValue calls, so that the values
            // have a shader to reach.
            this.PixelShader = pixelShader;

            // Constant callbacks fire only when a value changes, and defaults never change.
            // Without these calls the default rows would never be written to c0–c3, and the input
            // would never be bound to s0.
            this.UpdateShaderValue(InputProperty);
            this.UpdateShaderValue(Row1Property);
            this.UpdateShaderValue(Row2Property);
            this.UpdateShaderValue(Row3Property);
            this.UpdateShaderValue(Row4Property);
        }

        /// <summary>
        /// Brush
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]        public Brush Input
        {
            [System.Runtime.InteropServices.ComVisible(true)]            get
            {
                // Any Brush can serve as the sampled input.
                return (Brush)this.GetValue(InputProperty);
            }
            [System.Runtime.InteropServices.ComVisible(true)]            set
            {
                this.SetValue(InputProperty, value);
            }
        }

        /// <summary>
        /// Point4D matrix row 1
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]        public Point4D Row1
        {
            [System.Runtime.InteropServices.ComVisible(true)]            get
            {
                // Returns the value held by the dependency property, which matches what was last
                // pushed to c0.
                return (Point4D)this.GetValue(Row1Property);
            }
            [System.Runtime.InteropServices.ComVisible(true)]            set
            {
                // SetValue triggers the constant callback, so c0 updates immediately; the same
                // holds for the other rows.
                this.SetValue(Row1Property, value);
            }
        }

        /// <summary>
        /// Point4D matrix row 2
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]        public Point4D Row2
        {
            [System.Runtime.InteropServices.ComVisible(true)]            get
            {
                return (Point4D)this.GetValue(Row2Property);
            }
            [System.Runtime.InteropServices.ComVisible(true)]            set
            {
                this.SetValue(Row2Property, value);
            }
        }

        /// <summary>
        /// Point4D matrix row 3
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]        public Point4D Row3
        {
            [System.Runtime.InteropServices.ComVisible(true)]            get
            {
                return (Point4D)this.GetValue(Row3Property);
            }
            [System.Runtime.InteropServices.ComVisible(true)]            set
            {
                this.SetValue(Row3Property, value);
            }
        }

        /// <summary>
        /// Point4D matrix row 4
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]        public Point4D Row4
        {
            [System.Runtime.InteropServices.ComVisible(true)]            get
            {
                return (Point4D)this.GetValue(Row4Property);
            }
            [System.Runtime.InteropServices.ComVisible(true)]            set
            {
                this.SetValue(Row4Property, value);
            }
        }
    }
}
