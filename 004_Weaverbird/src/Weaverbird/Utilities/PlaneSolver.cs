using System;

namespace Weaverbird.Utilities
{
    /// <summary>
    /// Small dense linear algebra for planes: a 3 by 3 linear system and the left singular
    /// vectors of a matrix with few rows.
    /// </summary>
    internal static unsafe class PlaneSolver
    {
        /// <summary>
        /// Solves row1·p = d1, row2·p = d2, row3·p = d3 by Cramer's rule; each row points to three
        /// doubles. Returns 3 when there is one solution, written to x, y and z, and 0 when the
        /// rows are dependent. det receives the determinant.
        /// </summary>
        internal static int SolveLinear3x3(double* row1, double* row2, double* row3, double d1, double d2, double d3, double* x, double* y, double* z, double* det)
        {
            double determinant = Determinant(row1[0], row1[1], row1[2], row2[0], row2[1], row2[2], row3[0], row3[1], row3[2]);
            *det = determinant;
            double scale = Length(row1) * Length(row2) * Length(row3);
            if (Math.Abs(determinant) <= 1e-12 * scale)
            {
                return 0;
            }
            *x = Determinant(d1, row1[1], row1[2], d2, row2[1], row2[2], d3, row3[1], row3[2]) / determinant;
            *y = Determinant(row1[0], d1, row1[2], row2[0], d2, row2[2], row3[0], d3, row3[2]) / determinant;
            *z = Determinant(row1[0], row1[1], d1, row2[0], row2[1], d2, row3[0], row3[1], d3) / determinant;
            return 3;
        }

        /// <summary>
        /// Decomposes the rows by columns matrix a (row-major) as U·S·Vᵀ through the eigenvectors
        /// of a·aᵀ, which w receives (rows * rows values). u receives the left singular vectors,
        /// vector k at u[k * rows], and s, when given, the singular values, both largest first.
        /// The right singular vectors are not computed, so v is left as it is.
        /// </summary>
        internal static void SingularValueDecomposition(double* a, int rows, int columns, double[] s, double[] u, double[] v, double[] w)
        {
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < rows; j++)
                {
                    double sum = 0.0;
                    for (int k = 0; k < columns; k++)
                    {
                        sum += a[i * columns + k] * a[j * columns + k];
                    }
                    w[i * rows + j] = sum;
                }
            }
            double[] m = (double[])w.Clone();
            double[] vectors = new double[rows * rows];
            for (int i = 0; i < rows; i++)
            {
                vectors[i * rows + i] = 1.0;
            }
            // Cyclic Jacobi rotations: each one zeroes an off-diagonal entry of the symmetric m.
            for (int sweep = 0; sweep < 50; sweep++)
            {
                double off = 0.0;
                double diagonal = 0.0;
                for (int p = 0; p < rows; p++)
                {
                    diagonal += m[p * rows + p] * m[p * rows + p];
                    for (int q = p + 1; q < rows; q++)
                    {
                        off += m[p * rows + q] * m[p * rows + q];
                    }
                }
                if (off <= 1e-30 * diagonal || off == 0.0)
                {
                    break;
                }
                for (int p = 0; p < rows; p++)
                {
                    for (int q = p + 1; q < rows; q++)
                    {
                        double apq = m[p * rows + q];
                        if (apq == 0.0)
                        {
                            continue;
                        }
                        double theta = (m[q * rows + q] - m[p * rows + p]) / (2.0 * apq);
                        double t = Math.Sign(theta == 0.0 ? 1.0 : theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1.0));
                        double c = 1.0 / Math.Sqrt(t * t + 1.0);
                        double sn = t * c;
                        for (int k = 0; k < rows; k++)
                        {
                            double mkp = m[k * rows + p];
                            double mkq = m[k * rows + q];
                            m[k * rows + p] = c * mkp - sn * mkq;
                            m[k * rows + q] = sn * mkp + c * mkq;
                        }
                        for (int k = 0; k < rows; k++)
                        {
                            double mpk = m[p * rows + k];
                            double mqk = m[q * rows + k];
                            m[p * rows + k] = c * mpk - sn * mqk;
                            m[q * rows + k] = sn * mpk + c * mqk;
                        }
                        for (int k = 0; k < rows; k++)
                        {
                            double vkp = vectors[k * rows + p];
                            double vkq = vectors[k * rows + q];
                            vectors[k * rows + p] = c * vkp - sn * vkq;
                            vectors[k * rows + q] = sn * vkp + c * vkq;
                        }
                    }
                }
            }
            int[] order = new int[rows];
            double[] values = new double[rows];
            for (int i = 0; i < rows; i++)
            {
                order[i] = i;
                values[i] = -m[i * rows + i];
            }
            Array.Sort(values, order);
            for (int k = 0; k < rows; k++)
            {
                if (s != null)
                {
                    s[k] = Math.Sqrt(Math.Max(0.0, -values[k]));
                }
                for (int i = 0; i < rows; i++)
                {
                    u[k * rows + i] = vectors[i * rows + order[k]];
                }
            }
        }

        private static double Determinant(double a, double b, double c, double d, double e, double f, double g, double h, double i)
        {
            return a * (e * i - f * h) - b * (d * i - f * g) + c * (d * h - e * g);
        }

        private static double Length(double* row)
        {
            return Math.Sqrt(row[0] * row[0] + row[1] * row[1] + row[2] * row[2]);
        }
    }
}
