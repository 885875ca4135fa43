/*
 * Builds a 0/1 knapsack with one boolean decision per item, sums the weighted decisions into total
 * weight and total value, keeps the weight within the capacity and maximizes the value. It then
 * solves with a 5000-iteration limit and prints the totals, the chosen item indices and the
 * solution status.
 */
using System;
using Garlera.Optimizer;

// A small knapsack: choose items of the greatest total value whose total weight fits the capacity.
long[] weights = { 10, 60, 30, 40, 30, 20, 20, 2 };
long[] values = { 1, 10, 15, 40, 60, 90, 100, 15 };
const long capacity = 102;

using (GarleraOptimizer optimizer = new GarleraOptimizer())
{
    HxModel model = optimizer.GetModel();
    HxExpression[] take = new HxExpression[weights.Length];
    for (int i = 0; i < weights.Length; i++)
        take[i] = model.Bool();
    HxExpression weight = model.Sum();
    HxExpression value = model.Sum();
    for (int i = 0; i < weights.Length; i++)
    {
        // weights[i] * take[i] adds weights[i] when item i is taken and 0 when it is not, and the
        // value sum works the same way.
        weight.AddOperand(weights[i] * take[i]);
        value.AddOperand(values[i] * take[i]);
    }
    model.Constraint(weight <= capacity);
    model.Maximize(value);
    model.Close();

    optimizer.GetParam().SetVerbosity(0);
    optimizer.GetParam().SetIterationLimit(5000);
    optimizer.Solve();

    Console.WriteLine("Total value: " + value.GetValue());
    Console.WriteLine("Total weight: " + weight.GetValue() + " of " + capacity);
    Console.Write("Chosen items:");
    for (int i = 0; i < weights.Length; i++)
        if (take[i].GetValue() == 1)
            Console.Write(" " + i);
    Console.WriteLine();
    Console.WriteLine("Status: " + optimizer.GetSolution().GetStatus());
}
