/*
 * Plots the raw standard normal density: sample size 1, mean 0, variance 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class NDGeneratorTDistExp : NormalDistributionGenerator {

    override public void generateDistribution() {
        generateNormalDistribution (1f, 0f, 1f);
    }
}
