// Plain stand-in of the native Garlera engine (libgarlera155), which can't be had here.
// Evaluation of every operator with its plain meaning; no defined value gives undefined.
#include "engine.h"

#include <algorithm>
#include <sstream>

namespace hx {

std::string Val::toString() const
{
    std::ostringstream out;
    switch (t) {
    case T_BOOL: case T_INT: out << i; break;
    case T_DBL: out << fmtDouble(d); break;
    case T_ITV:
        if (iv.start > iv.end) out << "void";
        else out << "[" << iv.start << ", " << iv.end << ")";
        break;
    case T_ARR:
        out << "{";
        for (size_t k = 0; k < a->items.size(); ++k) out << (k ? ", " : "") << a->items[k].toString();
        out << "}";
        break;
    case T_COLL:
        out << "{";
        for (size_t k = 0; k < c->items.size(); ++k) out << (k ? ", " : "") << c->items[k];
        out << "}";
        break;
    case T_FUNC: out << "function #" << i; break;
    default: out << "undefined";
    }
    return out.str();
}

int ArrayObj::elemType() const
{
    int t = T_UNDEF;
    for (auto& v : items) {
        int e = v.t == T_BOOL ? T_INT : v.t;
        if (e == T_UNDEF || e == t) continue;
        t = (t == T_UNDEF) ? e : ((t == T_INT && e == T_DBL) || (t == T_DBL && e == T_INT)) ? T_DBL : e;
    }
    return t == T_UNDEF ? T_INT : t;
}

bool CollObj::contains(int64_t v) const { return std::find(items.begin(), items.end(), v) != items.end(); }

bool sameValue(const Val& a, const Val& b)
{
    if (a.numeric() && b.numeric()) return a.num() == b.num();
    if (a.t != b.t) return false;
    switch (a.t) {
    case T_ITV: return (a.iv.start > a.iv.end && b.iv.start > b.iv.end) || (a.iv.start == b.iv.start && a.iv.end == b.iv.end);
    case T_COLL: return a.c->items == b.c->items;
    case T_FUNC: return a.i == b.i;
    case T_ARR:
        if (a.a->items.size() != b.a->items.size()) return false;
        for (size_t k = 0; k < a.a->items.size(); ++k)
            if (!sameValue(a.a->items[k], b.a->items[k])) return false;
        return true;
    default: return true;
    }
}

static Val boolean(bool v) { return Val::Int(v ? 1 : 0, true); }

static Val collection(std::vector<int64_t> items, bool isSet = false)
{
    Val v;
    v.t = T_COLL;
    v.c = std::make_shared<CollObj>();
    v.c->items = std::move(items);
    v.c->isSet = isSet;
    return v;
}

static Val array(std::vector<Val> items)
{
    Val v;
    v.t = T_ARR;
    v.a = std::make_shared<ArrayObj>();
    v.a->items = std::move(items);
    return v;
}

static Val number(double d, bool isInt)
{
    if (isInt && std::fabs(d) < 9.2e18) return Val::Int((int64_t) d);
    return Val::Dbl(d);
}

static double constantNumber(Optimizer& opt, int id) { return opt.node(id).constant.num(); }

Val defaultDecisionValue(Optimizer& opt, int id)
{
    Node& n = opt.node(id);
    switch (n.op) {
    case O_BOOL: return boolean(false);
    case O_INT: return Val::Int(opt.node(n.operands.at(0)).constant.i);
    case O_FLOAT: {
        double lb = constantNumber(opt, n.operands.at(0)), ub = constantNumber(opt, n.operands.at(1));
        return Val::Dbl(std::isfinite(lb) ? lb : std::isfinite(ub) ? std::min(ub, 0.0) : 0.0);
    }
    case O_LIST: case O_SET: return collection({}, n.op == O_SET);
    case O_INTERVAL: {
        int64_t start = opt.node(n.operands.at(0)).constant.i;
        return Val::Itv({start, start});
    }
    default: return Val::Itv({0, -1});   // an optional interval starts absent
    }
}

Evaluator::Evaluator(Optimizer& o, std::map<int, Val> d)
    : opt(o), decisions(std::move(d)), cache(o.nodes.size()), state(o.nodes.size(), 0), argDependent(o.nodes.size(), 0)
{
}

bool Evaluator::dependsOnArgument(int id)
{
    if (argDependent[id]) return argDependent[id] == 2;
    Node& n = opt.nodes[id];
    argDependent[id] = 1;
    bool depends = n.op == O_ARGUMENT;
    for (int o : n.operands) depends = dependsOnArgument(o) || depends;
    argDependent[id] = depends ? 2 : 1;
    return depends;
}

const Val& Evaluator::get(int id)
{
    if (state[id] == 2) return cache[id];
    if (state[id] == 1) { static const Val undefined; return undefined; }
    state[id] = 1;
    Val v = compute(id, nullptr);
    cache[id] = v;
    state[id] = 2;
    return cache[id];
}

// The elements that a variadic operator, a lambda form or a collection operator ranges over.
static bool elements(const Val& v, std::vector<Val>& out)
{
    if (v.t == T_ARR) out.insert(out.end(), v.a->items.begin(), v.a->items.end());
    else if (v.t == T_COLL) for (int64_t x : v.c->items) out.push_back(Val::Int(x));
    else return false;
    return true;
}

// The declared domain size of a list or set decision among the given nodes, else -1.
static int64_t domainOf(Optimizer& opt, const std::vector<int>& ids)
{
    int64_t domain = -1;
    for (int id : ids) {
        Node& n = opt.node(id);
        if ((n.op == O_LIST || n.op == O_SET) && n.operands.size() == 1)
            domain = std::max(domain, opt.node(n.operands[0]).constant.i);
        else if (n.op == O_ARRAY && !n.operands.empty())
            domain = std::max(domain, domainOf(opt, n.operands));
    }
    return domain;
}

Val Evaluator::call(const Val& function, const std::vector<Val>& args, const Env* env)
{
    if (function.t != T_FUNC) return Val();
    Node& f = opt.node((int) function.i);
    if (f.op == O_EXTFUN) {
        for (auto& a : args) if (a.undef()) return Val();
        return callExternal(opt, (int) function.i, args);
    }
    if (f.operands.empty() || f.operands.size() - 1 != args.size()) return Val();
    Env inner = env ? *env : Env();
    for (size_t k = 0; k < args.size(); ++k) inner[f.operands[k]] = args[k];
    return eval(f.operands.back(), &inner);
}

double Evaluator::violation(int id)
{
    const Val& v = get(id);
    if (v.undef()) return 1;
    if (v.num() != 0) return 0;
    Node& n = opt.node(id);
    if (n.operands.size() == 2 && n.op >= O_EQ && n.op <= O_LT) {
        const Val& a = get(n.operands[0]);
        const Val& b = get(n.operands[1]);
        if (a.numeric() && b.numeric()) return 1 + std::fabs(a.num() - b.num());
    }
    return 1;
}

static HxInterval voidInterval() { return {0, -1}; }
static bool isVoid(const HxInterval& iv) { return iv.start > iv.end; }

Val Evaluator::eval(int id, const Env* env)
{
    if (env == nullptr || !dependsOnArgument(id)) return get(id);
    return compute(id, env);
}

Val Evaluator::compute(int id, const Env* env)
{
    if (interruptPending()) return Val();
    Node& n = opt.nodes[id];
    const int op = n.op;
    if (op == O_CONST || op == O_CONSTARRAY) return n.constant;
    if (isDecisionOperator(op)) {
        auto it = decisions.find(id);
        return it != decisions.end() ? it->second : defaultDecisionValue(opt, id);
    }
    if (op == O_ARGUMENT) {
        if (env) { auto it = env->find(id); if (it != env->end()) return it->second; }
        return Val();
    }
    if (op == O_LAMBDA || op == O_EXTFUN) { Val f; f.t = T_FUNC; f.i = id; return f; }

    const std::vector<int> ops = n.operands;
    auto arg = [&](size_t k) { return k < ops.size() ? eval(ops[k], env) : Val(); };
    bool lambdaForm = ops.size() == 2 && opt.nodes[ops[1]].op == O_LAMBDA;

    // Operands of the variadic operators, expanded from arrays, collections and lambda forms.
    auto variadic = [&](std::vector<Val>& out) {
        if (lambdaForm) {
            std::vector<Val> items;
            Val source = arg(0), f = arg(1);
            if (!elements(source, items)) return false;
            for (auto& x : items) out.push_back(call(f, {x}, env));
            return true;
        }
        for (size_t k = 0; k < ops.size(); ++k) {
            Val v = arg(k);
            if (!elements(v, out)) out.push_back(v);
        }
        return true;
    };

    switch (op) {
    case O_SUM: case O_PROD: case O_MAX: case O_MIN: {
        std::vector<Val> vs;
        if (!variadic(vs)) return Val();
        if (vs.empty()) return op == O_SUM ? Val::Int(0) : op == O_PROD ? Val::Int(1) : Val();
        bool allInt = true;
        double acc = op == O_SUM ? 0 : op == O_PROD ? 1 : vs[0].num();
        for (auto& v : vs) {
            if (!v.numeric()) return Val();
            allInt = allInt && v.t != T_DBL;
            double x = v.num();
            acc = op == O_SUM ? acc + x : op == O_PROD ? acc * x : op == O_MAX ? std::max(acc, x) : std::min(acc, x);
        }
        return number(acc, allInt);
    }
    case O_AND: case O_OR: case O_XOR: {
        std::vector<Val> vs;
        if (!variadic(vs)) return Val();
        int count = 0;
        for (auto& v : vs) {
            if (!v.numeric()) return Val();
            count += v.num() != 0;
        }
        if (op == O_AND) return boolean(count == (int) vs.size());
        if (op == O_OR) return boolean(count > 0);
        return boolean(count % 2 == 1);
    }
    case O_SUB: case O_DIST: case O_DIV: case O_MOD: case O_POW: {
        Val a = arg(0), b = arg(1);
        if (!a.numeric() || !b.numeric()) return Val();
        bool isInt = a.t != T_DBL && b.t != T_DBL;
        double x = a.num(), y = b.num();
        if (op == O_SUB) return number(x - y, isInt);
        if (op == O_DIST) return number(std::fabs(x - y), isInt);
        if (y == 0 && (op == O_DIV || op == O_MOD)) return Val();
        if (op == O_DIV) return Val::Dbl(x / y);
        if (op == O_MOD) return isInt ? Val::Int(a.i % b.i) : Val::Dbl(std::fmod(x, y));
        return Val::Dbl(std::pow(x, y));
    }
    case O_EQ: case O_NEQ: case O_GEQ: case O_LEQ: case O_GT: case O_LT: {
        Val a = arg(0), b = arg(1);
        if (a.undef() || b.undef()) return Val();
        if (op == O_EQ || op == O_NEQ) return boolean(sameValue(a, b) == (op == O_EQ));
        if (!a.numeric() || !b.numeric()) return Val();
        double x = a.num(), y = b.num();
        return boolean(op == O_GEQ ? x >= y : op == O_LEQ ? x <= y : op == O_GT ? x > y : x < y);
    }
    case O_IF: {
        Val c = arg(0);
        if (!c.numeric()) return Val();
        return c.num() != 0 ? arg(1) : arg(2);
    }
    case O_NOT: { Val a = arg(0); return a.numeric() ? boolean(a.num() == 0) : Val(); }
    case O_ABS: { Val a = arg(0); return a.numeric() ? number(std::fabs(a.num()), a.t != T_DBL) : Val(); }
    case O_CEIL: case O_FLOOR: case O_ROUND: case O_SQRT: case O_LOG: case O_EXP: case O_COS: case O_SIN: case O_TAN: {
        Val a = arg(0);
        if (!a.numeric()) return Val();
        double x = a.num();
        switch (op) {
        case O_CEIL: return number(std::ceil(x), true);
        case O_FLOOR: return number(std::floor(x), true);
        case O_ROUND: return number(std::round(x), true);
        case O_SQRT: return x < 0 ? Val() : Val::Dbl(std::sqrt(x));
        case O_LOG: return x <= 0 ? Val() : Val::Dbl(std::log(x));
        case O_EXP: return Val::Dbl(std::exp(x));
        case O_COS: return Val::Dbl(std::cos(x));
        case O_SIN: return Val::Dbl(std::sin(x));
        default: return Val::Dbl(std::tan(x));
        }
    }
    case O_ARRAY: {
        if (ops.size() == 3 && opt.nodes[ops[1]].op == O_LAMBDA) {
            std::vector<Val> items, out;
            Val source = arg(0), f = arg(1), fallback = arg(2);
            if (!elements(source, items)) return Val();
            for (auto& x : items) {
                Val v = call(f, {x}, env);
                out.push_back(v.undef() ? fallback : v);
            }
            return array(out);
        }
        std::vector<Val> items;
        for (size_t k = 0; k < ops.size(); ++k) items.push_back(arg(k));
        return array(items);
    }
    case O_STEPARRAY: { Val ys = arg(1); return ys.t == T_ARR ? ys : Val(); }
    case O_AT: {
        if (ops.empty()) return Val();
        if (opt.nodes[ops[0]].op == O_STEPARRAY && ops.size() == 2) {
            Node& step = opt.nodes[ops[0]];
            Val xs = eval(step.operands.at(0), env), ys = eval(step.operands.at(1), env), x = arg(1);
            if (xs.t != T_ARR || ys.t != T_ARR || !x.numeric()) return Val();
            int k = -1;
            for (size_t p = 0; p < xs.a->items.size(); ++p)
                if (xs.a->items[p].numeric() && xs.a->items[p].num() <= x.num()) k = (int) p;
            return k >= 0 && k < (int) ys.a->items.size() ? ys.a->items[k] : Val();
        }
        Val v = arg(0);
        for (size_t k = 1; k < ops.size(); ++k) {
            Val index = arg(k);
            if (!index.numeric() || index.t == T_DBL) return Val();
            int64_t p = index.i;
            if (v.t == T_ARR) {
                if (p < 0 || p >= (int64_t) v.a->items.size()) return Val();
                Val next = v.a->items[p];
                v = next;
            } else if (v.t == T_COLL) {
                if (p < 0 || p >= (int64_t) v.c->items.size()) return Val();
                v = Val::Int(v.c->items[p]);
            } else {
                return Val();
            }
        }
        return v;
    }
    case O_SCALAR: {
        Val a = arg(0), b = arg(1);
        if (a.t != T_ARR || b.t != T_ARR || a.a->items.size() != b.a->items.size()) return Val();
        bool isInt = true;
        double acc = 0;
        for (size_t k = 0; k < a.a->items.size(); ++k) {
            const Val& x = a.a->items[k];
            const Val& y = b.a->items[k];
            if (!x.numeric() || !y.numeric()) return Val();
            isInt = isInt && x.t != T_DBL && y.t != T_DBL;
            acc += x.num() * y.num();
        }
        return number(acc, isInt);
    }
    case O_PIECEWISE: {
        Val xs = arg(0), ys = arg(1), x = arg(2);
        if (xs.t != T_ARR || ys.t != T_ARR || !x.numeric()) return Val();
        auto& px = xs.a->items;
        auto& py = ys.a->items;
        if (px.size() != py.size() || px.empty()) return Val();
        double v = x.num();
        for (size_t k = 0; k + 1 < px.size(); ++k) {
            double x0 = px[k].num(), x1 = px[k + 1].num();
            if (v >= x0 && v <= x1)
                return Val::Dbl(x1 == x0 ? py[k].num() : py[k].num() + (py[k + 1].num() - py[k].num()) * (v - x0) / (x1 - x0));
        }
        return px.size() == 1 && v == px[0].num() ? Val::Dbl(py[0].num()) : Val();
    }
    case O_COUNT: {
        Val a = arg(0);
        if (a.t == T_COLL) return Val::Int((int64_t) a.c->items.size());
        if (a.t == T_ARR) return Val::Int((int64_t) a.a->items.size());
        return Val();
    }
    case O_INDEXOF: {
        Val a = arg(0), v = arg(1);
        if (!v.numeric()) return Val();
        std::vector<Val> items;
        if (!elements(a, items)) return Val();
        for (size_t k = 0; k < items.size(); ++k) if (sameValue(items[k], v)) return Val::Int((int64_t) k);
        return Val::Int(-1);
    }
    case O_CONTAINS: {
        Val a = arg(0), v = arg(1);
        if (!v.numeric()) return Val();
        if (a.t == T_ITV) return boolean(!isVoid(a.iv) && v.num() >= a.iv.start && v.num() < a.iv.end);
        std::vector<Val> items;
        if (!elements(a, items)) return Val();
        for (auto& x : items) if (sameValue(x, v)) return boolean(true);
        return boolean(false);
    }
    case O_PARTITION: case O_DISJOINT: case O_COVER: {
        std::vector<Val> parts;
        if (ops.size() == 1 && arg(0).t == T_ARR) parts = arg(0).a->items;
        else for (size_t k = 0; k < ops.size(); ++k) parts.push_back(arg(k));
        if (op == O_DISJOINT && !parts.empty() && parts[0].t == T_ITV) {
            for (size_t p = 0; p < parts.size(); ++p)
                for (size_t q = p + 1; q < parts.size(); ++q) {
                    if (parts[p].t != T_ITV || parts[q].t != T_ITV) return Val();
                    const HxInterval& x = parts[p].iv;
                    const HxInterval& y = parts[q].iv;
                    if (!isVoid(x) && !isVoid(y) && x.start < y.end && y.start < x.end) return boolean(false);
                }
            return boolean(true);
        }
        std::set<int64_t> seen;
        bool disjoint = true;
        for (auto& part : parts) {
            if (part.t != T_COLL) return Val();
            for (int64_t x : part.c->items) disjoint = seen.insert(x).second && disjoint;
        }
        if (op == O_DISJOINT) return boolean(disjoint);
        int64_t domain = domainOf(opt, ops);
        if (domain < 0) domain = (int64_t) seen.size();
        bool covers = true;
        for (int64_t x = 0; x < domain && covers; ++x) covers = seen.count(x) > 0;
        return boolean(covers && (op == O_COVER || disjoint));
    }
    case O_CALL: {
        if (ops.empty()) return Val();
        std::vector<Val> args;
        for (size_t k = 1; k < ops.size(); ++k) args.push_back(arg(k));
        return call(arg(0), args, env);
    }
    case O_RANGE: {
        Val a = arg(0), b = arg(1);
        if (!a.numeric() || !b.numeric() || a.t == T_DBL || b.t == T_DBL) return Val();
        std::vector<int64_t> items;
        for (int64_t x = a.i; x < b.i; ++x) items.push_back(x);
        return collection(items);
    }
    case O_FIND: {
        Val a = arg(0), v = arg(1);
        if (a.t != T_ARR || !v.numeric()) return Val();
        for (size_t k = 0; k < a.a->items.size(); ++k) {
            const Val& part = a.a->items[k];
            if (part.t == T_COLL && part.c->contains((int64_t) v.num())) return Val::Int((int64_t) k);
        }
        return Val();
    }
    case O_SORT: {
        std::vector<Val> items;
        if (!elements(arg(0), items)) return Val();
        std::vector<std::pair<double, Val>> keyed;
        Val f = ops.size() > 1 ? arg(1) : Val();
        for (auto& x : items) {
            Val key = ops.size() > 1 ? call(f, {x}, env) : x;
            if (!key.numeric()) return Val();
            keyed.push_back({key.num(), x});
        }
        std::stable_sort(keyed.begin(), keyed.end(), [](auto& l, auto& r) { return l.first < r.first; });
        items.clear();
        for (auto& k : keyed) items.push_back(k.second);
        return array(items);
    }
    case O_DISTINCT: {
        std::vector<Val> items;
        if (!elements(arg(0), items)) return Val();
        Val f = ops.size() > 1 ? arg(1) : Val();
        std::vector<int64_t> out;
        for (auto& x : items) {
            Val v = ops.size() > 1 ? call(f, {x}, env) : x;
            if (!v.numeric() || v.t == T_DBL) return Val();
            if (std::find(out.begin(), out.end(), v.i) == out.end()) out.push_back(v.i);
        }
        return collection(out, true);
    }
    case O_START: case O_END: case O_LENGTH: case O_PRESENCE: {
        Val a = arg(0);
        if (a.t != T_ITV) return Val();
        if (op == O_PRESENCE) return boolean(!isVoid(a.iv));
        if (isVoid(a.iv)) return Val();
        return Val::Int(op == O_START ? a.iv.start : op == O_END ? a.iv.end : a.iv.end - a.iv.start);
    }
    case O_INTERSECTION: case O_UNION: case O_HULL: {
        std::vector<Val> parts;
        if (ops.size() == 1 && arg(0).t == T_ARR) parts = arg(0).a->items;
        else for (size_t k = 0; k < ops.size(); ++k) parts.push_back(arg(k));
        if (op == O_HULL || (!parts.empty() && parts[0].t == T_ITV)) {
            HxInterval r = voidInterval();
            bool first = true;
            for (auto& p : parts) {
                if (p.t != T_ITV) return Val();
                if (op == O_HULL) {
                    if (isVoid(p.iv)) continue;
                    r = isVoid(r) ? p.iv : HxInterval{std::min(r.start, p.iv.start), std::max(r.end, p.iv.end)};
                } else {
                    if (isVoid(p.iv)) return Val::Itv(voidInterval());
                    r = first ? p.iv : HxInterval{std::max(r.start, p.iv.start), std::min(r.end, p.iv.end)};
                    if (isVoid(r)) return Val::Itv(voidInterval());
                }
                first = false;
            }
            return Val::Itv(r);
        }
        std::vector<int64_t> out;
        for (size_t k = 0; k < parts.size(); ++k) {
            if (parts[k].t != T_COLL) return Val();
            for (int64_t x : parts[k].c->items) {
                bool keep = std::find(out.begin(), out.end(), x) == out.end();
                if (op == O_INTERSECTION) {
                    if (k > 0) break;
                    for (auto& other : parts) keep = keep && other.t == T_COLL && other.c->contains(x);
                }
                if (keep) out.push_back(x);
            }
        }
        return collection(out, true);
    }
    default: return Val();
    }
}

} // namespace hx
