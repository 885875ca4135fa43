// Plain stand-in of the native Garlera engine (libgarlera155), which can't be had here.
// Model building and inspection: nodes, operands, names, constraints, objectives, thresholds.
#include "engine.h"

#include <sstream>

namespace hx {

const char* const OPERATOR_NAMES[O_COUNT_OF_OPERATORS] = {
    "bool", "float", "const", "sum", "sub", "prod", "max", "min", "eq", "neq", "geq", "leq", "gt", "lt",
    "iif", "not", "and", "or", "xor", "abs", "dist", "div", "mod", "array", "at", "scalar", "ceil",
    "floor", "round", "sqrt", "log", "exp", "pow", "cos", "sin", "tan", "int", "piecewise", "list",
    "count", "indexOf", "partition", "disjoint", "externalFunction", "call", "lambdaFunction", "argument",
    "range", "contains", "set", "deprecated", "cover", "find", "sort", "interval", "start", "end",
    "length", "distinct", "intersection", "hull", "stepArray", "constArray", "union", "optionalInterval",
    "presence"};

bool isDecisionOperator(int op)
{
    return op == O_BOOL || op == O_FLOAT || op == O_INT || op == O_LIST || op == O_SET || op == O_INTERVAL ||
           op == O_OPTINTERVAL;
}

Node& Optimizer::node(int id)
{
    if (id < 0 || id >= (int) nodes.size())
        fail(ERR_API, "Unknown expression id " + std::to_string(id) + " (the model has " +
                          std::to_string(nodes.size()) + " expressions)");
    return nodes[id];
}

void Optimizer::checkOpen()
{
    if (closed) fail(ERR_API, "The model is closed: open it before changing it");
    if (state == ST_RUNNING) fail(ERR_API, "The model cannot change while the optimizer is running");
}

static void checkDecision(Optimizer& opt, int op, const std::vector<int>& operands)
{
    size_t expected = op == O_BOOL ? 0 : (op == O_LIST || op == O_SET) ? 1 : 2;
    if (!isDecisionOperator(op) || operands.empty()) return;
    if (operands.size() != expected)
        fail(ERR_MODEL, std::string("Operator ") + OPERATOR_NAMES[op] + " takes " + std::to_string(expected) +
                            " constant operands");
    for (int id : operands)
        if (opt.node(id).op != O_CONST)
            fail(ERR_MODEL, std::string("The bounds of ") + OPERATOR_NAMES[op] + " must be constants");
    if (expected == 2 && opt.node(operands[0]).constant.num() > opt.node(operands[1]).constant.num())
        fail(ERR_MODEL, std::string("Empty domain for ") + OPERATOR_NAMES[op] + ": lower bound above upper bound");
}

int Optimizer::addNode(int op, std::vector<int> operands)
{
    checkOpen();
    if (op < 0 || op >= O_COUNT_OF_OPERATORS || op == O_DEPRECATED || op == O_CONST || op == O_CONSTARRAY ||
        op == O_EXTFUN)
        fail(ERR_API, "Operator " + std::to_string(op) + " cannot be created this way");
    for (int id : operands) node(id);
    checkDecision(*this, op, operands);
    Node n;
    n.op = op;
    n.operands = std::move(operands);
    nodes.push_back(std::move(n));
    solution.dirty = true;
    return (int) nodes.size() - 1;
}

std::vector<int> Optimizer::decisions()
{
    std::vector<int> result;
    for (size_t k = 0; k < nodes.size(); ++k)
        if (isDecisionOperator(nodes[k].op)) result.push_back((int) k);
    return result;
}

Objective& Optimizer::objective(int pos)
{
    if (pos < 0 || pos >= (int) objectives.size())
        fail(ERR_API, "Objective index " + std::to_string(pos) + " out of range [0, " +
                          std::to_string(objectives.size()) + ")");
    return objectives[pos];
}

static int join(int a, int b)
{
    if (a == T_UNDEF) return b;
    if (a == b) return a;
    if (a == T_DBL || b == T_DBL) return T_DBL;
    return T_INT;
}

static bool isLambdaForm(Optimizer& opt, const Node& n)
{
    return n.operands.size() >= 2 && opt.node(n.operands[1]).op == O_LAMBDA;
}

static int lambdaBodyType(Optimizer& opt, int lambdaId)
{
    Node& l = opt.node(lambdaId);
    return l.operands.empty() ? T_INT : opt.valueType(l.operands.back());
}

int Optimizer::elementType(int arrayId)
{
    Node& n = node(arrayId);
    if (n.op == O_CONSTARRAY) return n.constant.a->elemType() == T_DBL ? T_DBL : T_INT;
    if (n.op == O_STEPARRAY) return n.operands.size() == 2 ? elementType(n.operands[1]) : T_INT;
    if (n.op == O_ARRAY) {
        if (isLambdaForm(*this, n)) return lambdaBodyType(*this, n.operands[1]);
        int t = T_UNDEF;
        for (int id : n.operands) t = join(t, valueType(id) == T_ARR ? elementType(id) : valueType(id));
        return t == T_UNDEF ? T_INT : t;
    }
    if (n.op == O_CALL && !n.operands.empty() && node(n.operands[0]).op == O_EXTFUN)
        return node(n.operands[0]).ext->arrayOfDoubles ? T_DBL : T_INT;
    return T_INT;
}

int Optimizer::valueType(int id)
{
    Node& n = node(id);
    switch (n.op) {
    case O_BOOL: case O_EQ: case O_NEQ: case O_GEQ: case O_LEQ: case O_GT: case O_LT: case O_NOT: case O_AND:
    case O_OR: case O_XOR: case O_CONTAINS: case O_PARTITION: case O_DISJOINT: case O_COVER: case O_PRESENCE:
        return T_BOOL;
    case O_FLOAT: case O_DIV: case O_SQRT: case O_LOG: case O_EXP: case O_POW: case O_COS: case O_SIN:
    case O_TAN: case O_PIECEWISE:
        return T_DBL;
    case O_CONST: return n.constant.t == T_DBL ? T_DBL : T_INT;
    case O_CONSTARRAY: case O_ARRAY: case O_STEPARRAY: case O_SORT: return T_ARR;
    case O_LIST: case O_SET: case O_RANGE: case O_DISTINCT: return T_COLL;
    case O_INTERVAL: case O_OPTINTERVAL: case O_HULL: return T_ITV;
    case O_INTERSECTION: case O_UNION:
        return !n.operands.empty() && valueType(n.operands[0]) == T_ITV ? T_ITV : T_COLL;
    case O_LAMBDA: case O_EXTFUN: return T_FUNC;
    case O_AT: return n.operands.empty() ? T_INT : elementType(n.operands[0]);
    case O_CALL: {
        if (n.operands.empty()) return T_INT;
        Node& f = node(n.operands[0]);
        if (f.op == O_EXTFUN) return f.ext->kind;
        return f.op == O_LAMBDA ? lambdaBodyType(*this, n.operands[0]) : T_INT;
    }
    case O_SUM: case O_SUB: case O_PROD: case O_MAX: case O_MIN: case O_ABS: case O_DIST: case O_MOD:
    case O_SCALAR: case O_IF: {
        if (isLambdaForm(*this, n) && n.op != O_IF) {
            int t = lambdaBodyType(*this, n.operands[1]);
            return t == T_DBL ? T_DBL : T_INT;
        }
        int t = T_INT;
        for (size_t k = n.op == O_IF ? 1 : 0; k < n.operands.size(); ++k) {
            int o = valueType(n.operands[k]);
            if (o == T_DBL || (o == T_ARR && elementType(n.operands[k]) == T_DBL)) t = T_DBL;
        }
        return t;
    }
    default: return T_INT;   // Int, Ceil, Floor, Round, Count, IndexOf, Find, Start, End, Length, Argument
    }
}

std::string Optimizer::reference(int id)
{
    Node& n = nodes[id];
    if (!n.name.empty()) return n.name;
    if (n.op == O_CONST) return n.constant.toString();
    return "#" + std::to_string(id);
}

std::string Optimizer::exprToString(int id)
{
    Node& n = node(id);
    std::ostringstream out;
    out << (n.name.empty() ? "#" + std::to_string(id) : n.name) << " <- ";
    if (n.op == O_CONST || n.op == O_CONSTARRAY) return out.str() + n.constant.toString();
    out << OPERATOR_NAMES[n.op] << "(";
    for (size_t k = 0; k < n.operands.size(); ++k) out << (k ? ", " : "") << reference(n.operands[k]);
    out << ")";
    return out.str();
}

} // namespace hx

using namespace hx;

static int newConstant(void* o, Val value, int op)
{
    Optimizer* opt = optimizer(o);
    opt->checkOpen();
    Node n;
    n.op = op;
    n.constant = std::move(value);
    opt->nodes.push_back(std::move(n));
    return (int) opt->nodes.size() - 1;
}

HX_API int hx_create_int_constant(void* o, int64_t v) { return GUARD(return newConstant(o, Val::Int(v), O_CONST);); }
HX_API int hx_create_double_constant(void* o, double v)
{
    return GUARD(Val c; c.t = T_DBL; c.d = v; return newConstant(o, c, O_CONST););
}

template <class T>
static int newConstArray(void* o, const T* values, int nb, bool isDouble)
{
    if (nb < 0 || (nb > 0 && !values)) fail(ERR_API, "Invalid constant array");
    Val a;
    a.t = T_ARR;
    a.a = std::make_shared<ArrayObj>();
    for (int k = 0; k < nb; ++k) a.a->items.push_back(isDouble ? Val::Dbl((double) values[k]) : Val::Int((int64_t) values[k]));
    return newConstant(o, a, O_CONSTARRAY);
}

HX_API int hx_create_int_const_array(void* o, const int64_t* v, int nb) { return GUARD(return newConstArray(o, v, nb, false);); }
HX_API int hx_create_double_const_array(void* o, const double* v, int nb) { return GUARD(return newConstArray(o, v, nb, true);); }

HX_API int hx_create_expression(void* o, int op) { return GUARD(return optimizer(o)->addNode(op);); }
HX_API int hx_create_expression_1(void* o, int op, int a) { return GUARD(return optimizer(o)->addNode(op, {a});); }
HX_API int hx_create_expression_2(void* o, int op, int a, int b) { return GUARD(return optimizer(o)->addNode(op, {a, b});); }
HX_API int hx_create_expression_3(void* o, int op, int a, int b, int c)
{
    return GUARD(return optimizer(o)->addNode(op, {a, b, c}););
}
HX_API int hx_create_expression_n(void* o, int op, const int* operands, int nb)
{
    return GUARD(if (nb < 0 || (nb > 0 && !operands)) fail(ERR_API, "Invalid operands");
                 return optimizer(o)->addNode(op, std::vector<int>(operands, operands + nb)););
}

HX_API int hx_nb_expressions(void* o) { return GUARD(return (int) optimizer(o)->nodes.size();); }
HX_API int hx_nb_constraints(void* o) { return GUARD(return (int) optimizer(o)->constraints.size();); }
HX_API int hx_nb_objectives(void* o) { return GUARD(return (int) optimizer(o)->objectives.size();); }
HX_API int hx_nb_decisions(void* o) { return GUARD(return (int) optimizer(o)->decisions().size();); }
HX_API int hx_nb_operands(void* o)
{
    return GUARD(size_t total = 0; for (auto& n : optimizer(o)->nodes) total += n.operands.size(); return (int) total;);
}

static int position(size_t pos, size_t size, const char* what)
{
    if (pos >= size)
        fail(ERR_API, std::string(what) + " index " + std::to_string((int) pos) + " out of range [0, " +
                          std::to_string(size) + ")");
    return (int) pos;
}

HX_API int hx_constraint(void* o, int pos)
{
    return GUARD(Optimizer* opt = optimizer(o); return opt->constraints[position(pos, opt->constraints.size(), "Constraint")];);
}

HX_API void hx_add_constraint(void* o, int id)
{
    GUARD(Optimizer* opt = optimizer(o);
          opt->checkOpen();
          if (opt->valueType(id) != T_BOOL) fail(ERR_MODEL, "A constraint must be a boolean expression");
          for (int c : opt->constraints) if (c == id) return;
          opt->constraints.push_back(id););
}

HX_API void hx_remove_constraint(void* o, int pos)
{
    GUARD(Optimizer* opt = optimizer(o);
          opt->checkOpen();
          opt->constraints.erase(opt->constraints.begin() + position(pos, opt->constraints.size(), "Constraint")););
}

HX_API void hx_remove_constraint_with_expr(void* o, int id)
{
    GUARD(Optimizer* opt = optimizer(o);
          opt->checkOpen();
          opt->node(id);
          for (size_t k = 0; k < opt->constraints.size(); ++k)
              if (opt->constraints[k] == id) { opt->constraints.erase(opt->constraints.begin() + k); return; }
          fail(ERR_API, "Expression " + opt->reference(id) + " is not a constraint"););
}

HX_API int hx_objective(void* o, int pos) { return GUARD(return optimizer(o)->objective(pos).id;); }
HX_API int hx_objective_direction(void* o, int pos) { return GUARD(return optimizer(o)->objective(pos).direction;); }

HX_API void hx_add_objective(void* o, int id, int direction)
{
    GUARD(Optimizer* opt = optimizer(o);
          opt->checkOpen();
          int t = opt->valueType(id);
          if (t != T_BOOL && t != T_INT && t != T_DBL) fail(ERR_MODEL, "An objective must be a numeric expression");
          if (direction != 0 && direction != 1) fail(ERR_API, "Unknown objective direction");
          Objective objective;
          objective.id = id;
          objective.direction = direction;
          opt->objectives.push_back(objective););
}

HX_API void hx_remove_objective(void* o, int pos)
{
    GUARD(Optimizer* opt = optimizer(o);
          opt->checkOpen();
          opt->objective(pos);
          opt->objectives.erase(opt->objectives.begin() + pos););
}

HX_API int hx_decision(void* o, int pos)
{
    return GUARD(auto d = optimizer(o)->decisions(); return d[position(pos, d.size(), "Decision")];);
}

HX_API int hx_expression_with_name(void* o, const char* name)
{
    return GUARD(Optimizer* opt = optimizer(o);
                 std::string n = str(name, "name");
                 for (size_t k = 0; k < opt->nodes.size(); ++k)
                     if (opt->nodes[k].name == n) return (int) k;
                 fail(ERR_API, "No expression named '" + n + "'"););
}

HX_API bool hx_expr_is_objective(void* o, int id)
{
    return GUARD(Optimizer* opt = optimizer(o); opt->node(id);
                 for (auto& obj : opt->objectives) if (obj.id == id) return true;
                 return false;);
}

HX_API bool hx_expr_is_decision(void* o, int id) { return GUARD(return isDecisionOperator(optimizer(o)->node(id).op);); }

HX_API bool hx_expr_is_constraint(void* o, int id)
{
    return GUARD(Optimizer* opt = optimizer(o); opt->node(id);
                 for (int c : opt->constraints) if (c == id) return true;
                 return false;);
}

HX_API int hx_expr_operator(void* o, int id) { return GUARD(return optimizer(o)->node(id).op;); }
HX_API int hx_expr_type(void* o, int id) { return GUARD(return optimizer(o)->valueType(id);); }
HX_API int hx_expr_nb_operands(void* o, int id) { return GUARD(return (int) optimizer(o)->node(id).operands.size();); }

HX_API int hx_expr_operand(void* o, int id, int pos)
{
    return GUARD(Node& n = optimizer(o)->node(id); return n.operands[position(pos, n.operands.size(), "Operand")];);
}

HX_API void hx_expr_set_operand(void* o, int id, int pos, int operand)
{
    GUARD(Optimizer* opt = optimizer(o);
          opt->checkOpen();
          opt->node(operand);
          Node& n = opt->node(id);
          if (isDecisionOperator(n.op)) fail(ERR_MODEL, "The operands of a decision cannot change");
          n.operands[position(pos, n.operands.size(), "Operand")] = operand;
          opt->solution.dirty = true;);
}

static void addOperands(void* o, int id, const int* operands, int nb)
{
    Optimizer* opt = optimizer(o);
    opt->checkOpen();
    if (nb < 0 || (nb > 0 && !operands)) fail(ERR_API, "Invalid operands");
    Node& n = opt->node(id);
    if (isDecisionOperator(n.op) || n.op == O_CONST || n.op == O_CONSTARRAY || n.op == O_EXTFUN || n.op == O_ARGUMENT)
        fail(ERR_MODEL, std::string("Operator ") + OPERATOR_NAMES[n.op] + " takes no added operands");
    for (int k = 0; k < nb; ++k) opt->node(operands[k]);
    for (int k = 0; k < nb; ++k) opt->nodes[id].operands.push_back(operands[k]);
    opt->solution.dirty = true;
}

HX_API void hx_expr_add_operand(void* o, int id, int operand) { GUARD(addOperands(o, id, &operand, 1);); }
HX_API void hx_expr_add_operands(void* o, int id, const int* operands, int nb) { GUARD(addOperands(o, id, operands, nb);); }

HX_API int hx_expr_name(void* o, int id, char* s, int n) { return GUARD(return outString(optimizer(o)->node(id).name, s, n);); }

HX_API void hx_expr_set_name(void* o, int id, const char* name)
{
    GUARD(Optimizer* opt = optimizer(o);
          Node& n = opt->node(id);
          std::string value = name ? name : "";
          if (!value.empty())
              for (size_t k = 0; k < opt->nodes.size(); ++k)
                  if ((int) k != id && opt->nodes[k].name == value)
                      fail(ERR_API, "The name '" + value + "' is already used by another expression");
          n.name = value;);
}

HX_API int hx_expr_to_string(void* o, int id, char* s, int n) { return GUARD(return outString(optimizer(o)->exprToString(id), s, n);); }

HX_API int hx_model_to_string(void* o, char* s, int n)
{
    return GUARD(Optimizer* opt = optimizer(o);
                 std::ostringstream out;
                 out << "Model: " << opt->nodes.size() << " expressions, " << opt->decisions().size() << " decisions, "
                     << opt->constraints.size() << " constraints, " << opt->objectives.size() << " objectives\n";
                 for (size_t k = 0; k < opt->nodes.size(); ++k) out << "  " << opt->exprToString((int) k) << "\n";
                 for (int c : opt->constraints) out << "constraint " << opt->reference(c) << "\n";
                 for (auto& obj : opt->objectives)
                     out << (obj.direction ? "maximize " : "minimize ") << opt->reference(obj.id) << "\n";
                 return outString(out.str(), s, n););
}

HX_API int64_t hx_int_objective_threshold(void* o, int pos) { return GUARD(return optimizer(o)->objective(pos).intThreshold;); }
HX_API double hx_double_objective_threshold(void* o, int pos) { return GUARD(return optimizer(o)->objective(pos).dblThreshold;); }
HX_API void hx_set_int_objective_threshold(void* o, int pos, int64_t v) { GUARD(optimizer(o)->objective(pos).intThreshold = v;); }
HX_API void hx_set_double_objective_threshold(void* o, int pos, double v) { GUARD(optimizer(o)->objective(pos).dblThreshold = v;); }

HX_API void hx_close(void* o)
{
    GUARD(Optimizer* opt = optimizer(o);
          if (opt->closed) fail(ERR_API, "The model is already closed");
          if (opt->state == ST_RUNNING) fail(ERR_API, "The optimizer is running");
          opt->closed = true;);
}

HX_API void hx_open(void* o)
{
    GUARD(Optimizer* opt = optimizer(o);
          if (opt->state == ST_RUNNING) fail(ERR_API, "The optimizer is running");
          opt->closed = false;
          opt->state = ST_MODELING;);
}

HX_API bool hx_is_closed(void* o) { return GUARD(return optimizer(o)->closed;); }

HX_API bool hx_check_expr_index(void* o, int id) { return GUARD(optimizer(o)->node(id); return true;); }

HX_API bool hx_check_operator(void* o, int id, int expected)
{
    return GUARD(Node& n = optimizer(o)->node(id);
                 if (n.op != expected)
                     fail(ERR_API, "Expression #" + std::to_string(id) + " is " + OPERATOR_NAMES[n.op] + ", not " +
                                       (expected >= 0 && expected < O_COUNT_OF_OPERATORS ? OPERATOR_NAMES[expected] : "?"));
                 return true;);
}
