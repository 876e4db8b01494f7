/*
 * Turns an AI type name from enemy data into a newly built AI for that enemy. GetAI resolves the
 * name with Type.GetType and walks an if chain that compares the result with each known AI class.
 * It constructs the first exact match, passing the enemy so the constructor can read its own
 * settings from it. A name that does not resolve, or resolves to a class not in the chain, is
 * logged as an error and yields null, so callers must handle a missing AI. A new AI class needs
 * its own branch here before enemy data can name it.
 */
using UnityEngine;
using System;
public class AIFactory
{
    /// <summary>
    /// Without an assembly-qualified name, Type.GetType searches only the calling assembly and the
    /// core library. A bare class name such as "AIEvilTree" therefore works only for classes in the
    /// assembly that makes this call.
    /// </summary>
    public static BaseAI GetAI(string typeStr, EnemyView enemy)
    {
        // For a name it cannot resolve, this overload returns null instead of throwing. Null
        // matches no branch below and falls through to the error log.
        Type type = Type.GetType(typeStr);
        // The comparison is by exact type, so a subclass of a listed AI does not match its
        // parent's branch and needs its own.
        if (type == typeof(AIGobelinSpearman))
        {
            // The factory passes only the enemy; each constructor pulls its attack, action list
            // and timing values from enemy.Informations.AIParams.
            return new AIGobelinSpearman(enemy);
        }
        if (type == typeof(AIGobelinTriple))
        {
            return new AIGobelinTriple(enemy);
        }
        if (type == typeof(AIGobelinCannon))
        {
            return new AIGobelinCannon(enemy);
        }
        if (type == typeof(AICavalier))
        {
            return new AICavalier(enemy);
        }
        if (type == typeof(AIGobelinSiege))
        {
            return new AIGobelinSiege(enemy);
        }
        if (type == typeof(AIGobelinMagician))
        {
            return new AIGobelinMagician(enemy);
        }
        if (type == typeof(AIGobelinShield))
        {
            return new AIGobelinShield(enemy);
        }
        if (type == typeof(AIGobelinAssassin))
        {
            return new AIGobelinAssassin(enemy);
        }
        if (type == typeof(AIBomberBee))
        {
            return new AIBomberBee(enemy);
        }
        if (type == typeof(AIGobelinSuperSiege))
        {
            return new AIGobelinSuperSiege(enemy);
        }
        if (type == typeof(AIBossToad))
        {
            return new AIBossToad(enemy);
        }
        if (type == typeof(AIFrog))
        {
            return new AIFrog(enemy);
        }
        if (type == typeof(AIFroggy))
        {
            return new AIFroggy(enemy);
        }
        if (type == typeof(AISnake))
        {
            return new AISnake(enemy);
        }
        // AIDoubleChicken reads AIParams entries 0 and 1 in its constructor, so its enemy data
        // must carry at least two entries.
        if (type == typeof(AIDoubleChicken))
        {
            return new AIDoubleChicken(enemy);
        }
        if (type == typeof(AIWildBoar))
        {
            return new AIWildBoar(enemy);
        }
        if (type == typeof(AIBat))
        {
            return new AIBat(enemy);
        }
        // AIEvilTree likewise reads AIParams entries 0 and 1 when built here.
        if (type == typeof(AIEvilTree))
        {
            return new AIEvilTree(enemy);
        }
        if (type == typeof(AIMushroom))
        {
            return new AIMushroom(enemy);
        }
        if (type == typeof(AITroll))
        {
            return new AITroll(enemy);
        }
        if (type == typeof(AIBossSnowQueen))
        {
            return new AIBossSnowQueen(enemy);
        }
        if (type == typeof(AIBigRat))
        {
            return new AIBigRat(enemy);
        }
        if (type == typeof(AIIceShark))
        {
            return new AIIceShark(enemy);
        }
        if (type == typeof(AIIceWolf))
        {
            return new AIIceWolf(enemy);
        }
        if (type == typeof(AIScorpionPoison))
        {
            return new AIScorpionPoison(enemy);
        }
        if (type == typeof(AIScorpionPike))
        {
            return new AIScorpionPike(enemy);
        }
        if (type == typeof(AILizhard))
        {
            return new AILizhard(enemy);
        }
        if (type == typeof(AIVulture))
        {
            return new AIVulture(enemy);
        }
        if (type == typeof(AICactus))
        {
            return new AICactus(enemy);
        }
        if (type == typeof(AICobra))
        {
            return new AICobra(enemy);
        }
        if (type == typeof(AIFremen))
        {
            return new AIFremen(enemy);
        }
        if (type == typeof(AIBossWorm))
        {
            return new AIBossWorm(enemy);
        }
        if (type == typeof(AIIceSquid))
        {
            return new AIIceSquid(enemy);
        }
        if (type == typeof(AITreant))
        {
            return new AITreant(enemy);
        }
        if (type == typeof(AIIceElemental))
        {
            return new AIIceElemental(enemy);
        }
        if (type == typeof(AIIceGobelinSiege))
        {
            return new AIIceGobelinSiege(enemy);
        }
        if (type == typeof(AIBlueFireSpirit))
        {
            return new AIBlueFireSpirit(enemy);
        }
        if (type == typeof(AIIceTroll))
        {
            return new AIIceTroll(enemy);
        }
        if (type == typeof(AIIceBomber))
        {
            return new AIIceBomber(enemy);
        }
        if (type == typeof(AIIceMagician))
        {
            return new AIIceMagician(enemy);
        }
        if (type == typeof(AIGrasToss))
        {
            return new AIGrasToss(enemy);
        }
        if (type == typeof(AICarrot))
        {
            return new AICarrot(enemy);
        }
        if (type == typeof(AIPhoenix))
        {
            return new AIPhoenix(enemy);
        }
        if (type == typeof(AISandElemental))
        {
            return new AISandElemental(enemy);
        }
        if (type == typeof(AIGuard))
        {
            return new AIGuard(enemy);
        }
        if (type == typeof(AISpider))
        {
            return new AISpider(enemy);
        }
        if (type == typeof(AIPangolin))
        {
            return new AIPangolin(enemy);
        }
        if (type == typeof(AIGobelinSpearmanTuto))
        {
            return new AIGobelinSpearmanTuto(enemy);
        }
        if (type == typeof(AIPoisonGobelinSiege))
        {
            return new AIPoisonGobelinSiege(enemy);
        }
        if (type == typeof(AIFrogSnow))
        {
            return new AIFrogSnow(enemy);
        }
        if (type == typeof(AIPawn))
        {
            return new AIPawn(enemy);
        }
        if (type == typeof(AIKnight))
        {
            return new AIKnight(enemy);
        }
        if (type == typeof(AIRook))
        {
            return new AIRook(enemy);
        }
        // The AICursedDice returned here has no rush positions or animation suffix until its
        // BeforeStart runs.
        if (type == typeof(AICursedDice))
        {
            return new AICursedDice(enemy);
        }
        if (type == typeof(AIGameTwister))
        {
            return new AIGameTwister(enemy);
        }
        if (type == typeof(AIGameMonte))
        {
            return new AIGameMonte(enemy);
        }
        if (type == typeof(AIGameNavalBattle))
        {
            return new AIGameNavalBattle(enemy);
        }
        if (type == typeof(AIRoulette))
        {
            return new AIRoulette(enemy);
        }
        if (type == typeof(AILizardManEngineer))
        {
            return new AILizardManEngineer(enemy);
        }
        if (type == typeof(AILizardManCook))
        {
            return new AILizardManCook(enemy);
        }
        if (type == typeof(AILizardManMassager))
        {
            return new AILizardManMassager(enemy);
        }
        if (type == typeof(AILavaBee))
        {
            return new AILavaBee(enemy);
        }
        if (type == typeof(AILavaTroll))
        {
            return new AILavaTroll(enemy);
        }
        if (type == typeof(AICerberus))
        {
            return new AICerberus(enemy);
        }
        if (type == typeof(AICursedBucket))
        {
            return new AICursedBucket(enemy);
        }
        if (type == typeof(AILavaSiege))
        {
            return new AILavaSiege(enemy);
        }
        if (type == typeof(AIBossDragon))
        {
            return new AIBossDragon(enemy);
        }
        if (type == typeof(AIBossCemetery))
        {
            return new AIBossCemetery(enemy);
        }
        if (type == typeof(AIAlquerque))
        {
            return new AIAlquerque(enemy);
        }
        if (type == typeof(AIZombie))
        {
            return new AIZombie(enemy);
        }
        if (type == typeof(AICheckers))
        {
            return new AICheckers(enemy);
        }
        if (type == typeof(AIBishop))
        {
            return new AIBishop(enemy);
        }
        if (type == typeof(AIWhackAMole))
        {
            return new AIWhackAMole(enemy);
        }
        if (type == typeof(AILavaCrab))
        {
            return new AILavaCrab(enemy);
        }
        if (type == typeof(AILavaGobelin))
        {
            return new AILavaGobelin(enemy);
        }
        if (type == typeof(AILavaSquid))
        {
            return new AILavaSquid(enemy);
        }
        if (type == typeof(AILavaElemental))
        {
            // New branches go anywhere before the error log below; a name reaching the log matched
            // none of them.
            return new AILavaElemental(enemy);
        }


        // Logs the raw name so the bad enemy data entry can be found.
        Debug.LogError("Unknown AI type = " + typeStr);
        // Callers receive null rather than an exception for an unknown type.
        return null;
    }
}
